namespace WelroLio.Core.ColorObjects
{
	/// <summary>
	/// Immutable pair of a resolved value and the bridge item used; either may be null, per the
	/// property notes below.
	/// </summary>
	[IsImmutable]
	public class ResolvedColorValue
	{
		public ResolvedColorValue(IColorValue colorValue, INamedBridgeItem bridgeToItem)
		{
			ColorValue = colorValue;
			BridgeToItem = bridgeToItem;
		}

		/// <summary>
		/// The colorvalue.
		/// May be null if you are asking to get the color of bridged color. In that event, BridgeToItem
		/// will be the item that was asked for and you will need to call the bridge to get this value.
		/// Some cases this is non-null and the BridgeToItem is not also non-null. In those cases, it indicates that the bridge gave an exact match.
		/// This result is safe to persist (e.g. in .ibf), but the BridgeToItem recorded should int his case be used instead. A BridgeItem that is not marked
		/// missing must be assumed to be at risk of being attemped if something else is attempted to satisfy it - later this should probably include
		/// a check for converting by integer only. (Which is not something we would do for a normal solid bridge).
		/// </summary>
		public IColorValue ColorValue { get; private set; }


		/// <summary>
		/// The item that was used to find this colorvalue.
		/// May be null if the ColorValue is non-null and is from an ordinary non-type-conversion, accessor, or proofer profile
		/// such as a FromLab_XYZ_D50 profile. (It did not need to use any of the type conversion mechanisms.)
		/// </summary>
		public INamedBridgeItem BridgeToItem { get; private set; }

		public override string ToString()
		{
			if (ColorValue == null)
				return base.ToString();

			// Example output: "<key> (<bridge item>)" when a bridge was used, otherwise only the
			// key.
			return BridgeToItem!=null
				? $"{ColorValue.DefaultKey} ({BridgeToItem})"
				: ColorValue.DefaultKey;
		}
	}
}
