using System;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// This class is meant to be the root base class of all specialized Color types
    /// </summary>
	[Serializable]
	public abstract class ColorBase : NamedIdentifiedObjectBase
	{
		/// <summary>
		/// Values are created in the constructor through a virtual call, so overrides run before
		/// derived constructors and must not rely on their fields.
		/// </summary>
		protected ColorBase()
		{
			GenerateColorValues();
		}

        public IColorValueDictionary ColorValues { get; private set; }

        protected virtual void GenerateColorValues()
		{
			ColorValues = InjectionContainerHolder.GetInstance<IColorValueDictionary>();
		}

		public bool HasColorValues
		{
			get { return ColorValues.HasValues; }
		}
	}
}
