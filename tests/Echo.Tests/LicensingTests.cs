using System;
using Echo.Licensing;
using Echo.Messages.Licensing.EventArgs.Requests;
using Echo.Messages.Licensing.Requests;
using Echo.Messages.Licensing.Responses;
using Echo.Messages.Responses;
using Echo.Utilities;
using Xunit;
using LicensingHelper = Echo.LicensingServerHelper.Helper;

namespace Echo.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void DevicesAreNotLicensed()
        {
            var refused = Assert.Throws<TypeInitializationException>(() => Checker.IsDeviceLicensed("d880390000a1"));

            Assert.Equal("Not authorized", refused.InnerException.Message);
        }

        [Fact]
        public void ActivationFailsWithoutALicenceServer()
        {
            Assert.StartsWith("Shafer DLL:", Assert.ThrowsAny<Exception>(() => Updater.CreateActivationCertificate("LICENCE-CODE")).Message);
            Assert.StartsWith("Shafer DLL:", Assert.ThrowsAny<Exception>(() => Updater.ImportActivationCertificate("certificate")).Message);

            using (var sentinel = new Echo.Licensing.Sentinel.Updater())
            {
                Assert.False(sentinel.ActivateLicense("licence"));
                Assert.Equal("NO_LICENSE_SERVER", sentinel.GenerateFingerprintCode());
                Assert.Equal(0, sentinel.GetLicensedTotalDeviceCount());
            }
        }

        [Fact]
        public void LicensingRequestsReachTheListener()
        {
            ServerOptions options = Broker.Options();
            using (var listener = LicensingHelper.ResolveLicensingListenerNullLogger(options))
            using (var requestor = LicensingHelper.ResolveLicensingRequestorNullLogger(options))
            {
                string uploaded = null;
                listener.GetLicenseInfoEvent += (s, e) => listener.SendResponse(
                    new GetLicenseInfoResponse(Response.Statuses.SUCCESS, null, null) { TotalDeviceCount = 12, TotalLicenseCount = 0 }, e.ReplyTo, e.CorrelationID);
                listener.UploadLicenseEvent += (s, e) =>
                {
                    uploaded = e.FileName;
                    listener.SendResponse(new UploadLicenseResponse(Response.Statuses.ERROR, null, new ResponseError(ResponseError.Errors.ACCESS_DENIED, "refused")), e.ReplyTo, e.CorrelationID);
                };

                GetLicenseInfoResponse info = Broker.Wait(requestor.GetLicenseInfo(new GetLicenseInfoRequest()));
                UploadLicenseResponse upload = Broker.Wait(requestor.UploadLicense(new UploadLicenseRequest("lservrc", new byte[] { 1, 2, 3 })));

                Assert.True(info.IsSuccess);
                Assert.Equal(12, info.TotalDeviceCount);
                Assert.Equal("lservrc", uploaded);
                Assert.Equal(ResponseError.Errors.ACCESS_DENIED, upload.Error.Error);
            }
        }
    }
}
