namespace WelroLio.Core.Bridging
{
    public interface IBridgePaletteVerifier
    {
        void MatchPaletteWithBridge(string cxfFilePath, string bridgeFilePath);
    }
}
