using System.ServiceModel;
using WelroLio.Core.Web;
using WelroLio.PortalWS;
using Xunit;

namespace WelroLio.Tests.Licence
{
    public class PortalServiceTests
    {
        private static PortalWSClient CreateClient(PortalServiceStandIn.PortalServiceStandIn service)
        {
            return new PortalWSClient(new BackendBackendPortClient(new BasicHttpBinding(), new EndpointAddress(service.Address)));
        }

        [Fact]
        public void APaletteUploadedToThePortalIsFoundByItsSearch()
        {
            using (var service = new PortalServiceStandIn.PortalServiceStandIn("ann@example.org", "secret"))
            {
                var client = CreateClient(service);
                const string cxf = "<CxF><Object Name=\"Autumn Reds\"/></CxF>";

                Assert.Equal(1, client.UploadPalette(cxf, "", "", false, "ann@example.org", "secret"));
                Assert.Contains("Autumn Reds", client.SemanticSearch("autumn"));
                // "winter" matches nothing in the uploaded palette, so the search must not return
                // it.
                Assert.DoesNotContain("Autumn Reds", client.SemanticSearch("winter"));
            }
        }
    }
}
