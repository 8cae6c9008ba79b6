/*
 * Sorts a device command response into one of three results: missing, succeeded or failed. It logs
 * each result at its own level. CheckResponse builds on HasResponse, and IsResponseSuccess reduces
 * CheckResponse to a bool, so a null response and a failed response both give false.
 */
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    [InjectedSingleton]
    public class DeviceResponseChecker : IDeviceResponseChecker
    {
        private readonly ILogger _logger;

        public DeviceResponseChecker(ILogger logger)
        {
            _logger = logger;
        }

        public bool HasResponse(IXRDeviceCommandResponseWrapper response)
        {
            if (response == null)
            {
                _logger.Error("Null command response received (can happen at device departure).");
                return false;
            }
            return true;
        }

        public DeviceResponseCheckResults CheckResponse(IXRDeviceCommandResponseWrapper response)
        {
            // The null check runs first because the code below reads response.Command and
            // response.IsSuccess, and both would fail on a missing response.
            if (!HasResponse(response))
            {
                return DeviceResponseCheckResults.NoResponse;
            }
            var command = response.Command;
            if (response.IsSuccess)
            {
                _logger.DebugFormat("Command [{0}] finished successfully.", command.Name);
                return DeviceResponseCheckResults.Success;
            }
            // The log line carries the command name and the error code string, so a failure can be
            // traced without the response object.
            _logger.ErrorFormat(
                "Command [{0}] finished with error code [{1}].", command.Name, response.ErrorCodeString);
            return DeviceResponseCheckResults.Error;
        }

        public bool IsResponseSuccess(IXRDeviceCommandResponseWrapper response)
        {
            var result = CheckResponse(response);
            var isSuccess = result == DeviceResponseCheckResults.Success;
            return isSuccess;
        }
    }
}
