using System.ServiceModel;
using WelroLio.Core.Activation;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Core.Web;
using WelroLio.RegistrationWS;
using Xunit;

namespace WelroLio.Tests.Licence
{
    public class RegistrationServiceTests
    {
        [Fact]
        public void AnActivationRefusedByTheRegistrationServiceIsDecodedAsAFailureAndStoresNoLicence()
        {
            using (var service = new RegistrationServiceStandIn.RegistrationServiceStandIn())
            using (var files = new TempAppFileUtility())
            {
                var client = new RegistrationWebServiceClient(new RegistrationWebServiceSoapClient(new BasicHttpBinding(), new EndpointAddress(service.Address)));
                var gate = new ActivationLogic(new ActivationProcessorWrapper(new FileUtility(), files));

                // The computer code comes from the gate itself, so the request and the later
                // decode use the same value.
                var response = client.RegisterProduct("SERIAL-1", gate.ComputerActivationCode, "WelroLio");
                int webResult;
                // DecodeResponse returns whether the answer could be read. The service's verdict
                // arrives separately through webResult.
                var decoded = gate.DecodeResponse(response, "SERIAL-1", gate.ComputerActivationCode, out webResult);

                Assert.Equal(1, service.RequestCount);
                Assert.True(decoded);
                // The answer was read (decoded is true) but carries a refusal, not success.
                Assert.NotEqual(ERegistrationResult.SUCCESS, (ERegistrationResult)webResult);
                // A refused registration leaves the computer unactivated.
                Assert.False(gate.IsActivated);
            }
        }
    }
}
