/*
 * Serializes a palette to a string with the converter, exporting original colors in Lab, spectral
 * and sRGB spaces. It then uploads the string through a portal client created once at construction
 * and maps the numeric reply to an UploadResults value.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;

namespace WelroLio.Core.Web
{
  [InjectedSingleton]
  public class PaletteUploader : IPaletteUploader
  {
    private readonly IPortalWSClient _portalClient;
    private readonly ICxf2PaletteConverter _paletteConverter;
    private readonly IPaletteExportSettingsFactory _paletteExportSettingsFactory;

    public PaletteUploader(IPortalWSFactory portalWsFactory, ICxf2PaletteConverter paletteConverter, IPaletteExportSettingsFactory paletteExportSettingsFactory)
    {
      _portalClient = portalWsFactory.CreatePortalWSClient();
      _paletteConverter = paletteConverter;
      _paletteExportSettingsFactory = paletteExportSettingsFactory;
    }

    public UploadResults Upload(Palette palette, string emailAddresses, string message, bool isPrivate, string username, string password)
    {
      var exportSettings = _paletteExportSettingsFactory.Create(ColorExportTypes.Original, false, new[]{ColorSpaces.Lab, ColorSpaces.Spectral, ColorSpaces.sRgb});
      string cxf = _paletteConverter.WritePaletteToString(palette, exportSettings);
      int s = _portalClient.UploadPalette(cxf, emailAddresses, message, isPrivate, username, password);

      // Status codes read here: 1 success, -1 authentication problem, -2 malformed content; any
      // other value, including 0, counts as an unknown error.
      switch (s)
      {
        case 1:
          return UploadResults.Success;
        case -1:
          return UploadResults.AuthenticationProblem;
        case -2:
          return UploadResults.MalformedCxf;
        default:
          return UploadResults.UnknownError;
      }
    }
  }
}
