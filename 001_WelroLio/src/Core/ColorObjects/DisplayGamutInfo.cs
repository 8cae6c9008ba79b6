namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// DefaultKey is the key under which DisplayGamutInfoDictionary stores this instance.
    /// </summary>
    [IsImmutable]
    public class DisplayGamutInfo
    {

        public DisplayGamutInfo(string defaultKey, bool isOutOfGamutForDisplay)
        {
            DefaultKey = defaultKey;
            IsOutOfGamutForDisplay = isOutOfGamutForDisplay;
        }

        private const string ToStringFormat = "{0} IsOutOfGamut:{1}";


        public string DefaultKey { get; private set; }


        public bool IsOutOfGamutForDisplay { get; private set; }


        public override string ToString()
        {
            return string.Format(ToStringFormat, DefaultKey, IsOutOfGamutForDisplay);
        }
    }
}
