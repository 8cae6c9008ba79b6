namespace WelroLio.Core.Config
{
    /// <summary>
    /// A colour option as the options model stores it (the "#AARRGGBB" text), read and set as a WPF
    /// colour by its users. The options model so names no WPF type, and loads where WPF is missing
    /// (the tests under Mono).
    /// </summary>
    public struct OptionsColor
    {
        public OptionsColor(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public static implicit operator System.Windows.Media.Color(OptionsColor color)
        {
            return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color.Text);
        }

        public static implicit operator OptionsColor(System.Windows.Media.Color color)
        {
            return new OptionsColor(color.ToString());
        }
    }
}
