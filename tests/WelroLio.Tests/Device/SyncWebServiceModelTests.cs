using System.ServiceModel;
using System.Threading;
using WelroLio.Capsure.Core.WebService;
using WelroLio.Capsure.SyncWebService;
using Xunit;

namespace WelroLio.Tests.Device
{
    public class SyncWebServiceModelTests
    {
        private class StandInFactory : ISyncWebServiceFactory
        {
            public StandInFactory(SyncServiceStandIn.SyncServiceStandIn service)
            {
                SyncWebServiceClient = new SyncSvcSoapClient(new BasicHttpBinding(), new EndpointAddress(service.Address));
            }

            public ISyncWebServiceClient SyncWebServiceClient { get; }
        }

        [Fact]
        public void OpeningASessionRefusedByTheServiceReportsFailureAndLeavesNoSession()
        {
            using (var service = new SyncServiceStandIn.SyncServiceStandIn())
            {
                var model = new SyncWebServiceModel(new StandInFactory(service));
                // Null means the callback has not run, as distinct from reporting false.
                bool? opened = null;
                var done = new ManualResetEvent(false);

                model.BeginOpenSession("SN-1", "device-key", isOpen => { opened = isOpen; done.Set(); });

                Assert.True(done.WaitOne(20000));
                Assert.False(opened);
                Assert.Equal(1, service.RequestCount);
                Assert.Null(model.SessionId);
                Assert.False(model.IsSessionOpenForDeviceId("SN-1"));
            }
        }

        [Fact]
        public void AvailableFilesAreNotRequestedWithoutASession()
        {
            using (var service = new SyncServiceStandIn.SyncServiceStandIn())
            {
                var model = new SyncWebServiceModel(new StandInFactory(service));
                bool? succeeded = null;

                // Checked straight after the call, so with no session the callback has to run
                // before BeginGetAvailableFiles returns, and no request is made.
                model.BeginGetAvailableFiles("SN-1", (ok, files) => succeeded = ok);

                Assert.False(succeeded);
                Assert.Equal(0, service.RequestCount);
            }
        }
    }
}
