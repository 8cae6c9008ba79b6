namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// Checks a stored palette against the bridge palette file it was bridged with.
    /// </summary>
    public interface IBridgePaletteVerifier
    {
        void MatchPaletteWithBridge(string cxfFilePath, string bridgeFilePath);
    }
}
