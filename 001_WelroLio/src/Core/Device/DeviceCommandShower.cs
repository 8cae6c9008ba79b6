/*
 * Writes to the debug log the commands and arguments that a device supports. DumpCommandListToLog
 * sends an asynchronous get-supported-commands request to the first connected device.
 * OnGetSupportedCommandsComplete later receives the response, converts it to a name-to-arguments
 * dictionary and logs it as indented text.
 */
using System;
using System.Linq;
using System.Text;
using log4net;
using WelroLio.Core.Config;
using XRite.DeviceServices;

namespace WelroLio.Core.Device {
   [InjectedSingleton]
   public class DeviceCommandShower : IDeviceCommandShower {
      private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
      private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

      private readonly IDeviceCenter _deviceCenter;
      private readonly IDeviceGetCommandsResponseConverter _deviceResponseConverter;

      public DeviceCommandShower(IDeviceCenter deviceCenter, IDeviceGetCommandsResponseConverter deviceResponseConverter) {
         _deviceCenter = deviceCenter;
         _deviceResponseConverter = deviceResponseConverter;
      }

      public void DumpCommandListToLog() {
         // The result goes only to the debug log, so the call is refused when debug logging is
         // off.
         if (!IsLogDebugEnabled)
            throw new ApplicationException("Debug logging must be enabled.");

         // Only the first device is queried, and First throws InvalidOperationException when no
         // device is connected.
         var firstDevice = _deviceCenter.Devices.First();

         // The cast selects the single-parameter Action form of the callback, which matches the
         // ActionWithResponse delegate type passed with it.
         _deviceCenter.SendGetSupportedCommandsCommand(firstDevice, (Action<IXRDeviceCommandResponseWrapper>)OnGetSupportedCommandsComplete, CommandCompletedDelegateTypes.ActionWithResponse);
      }


      private void OnGetSupportedCommandsComplete(IXRDeviceCommandResponseWrapper response) {
         if (response == null) {
            if (IsLogErrorEnabled)
               Log.Error("Null command response received (can happen at device departure).");
            return;
         }

         var cmd = response.Command;
         // A failed command logs its error code, and nothing else is written.
         if (!response.IsSuccess) {
            if (IsLogErrorEnabled)
               Log.ErrorFormat("Command [{0}] finished with error code [{1}].", cmd.Name, response.ErrorCodeString);
            return;
         }

         var data = _deviceResponseConverter.ConvertResponse(response);
         var stringBuilder = new StringBuilder();
         // Each command name goes on its own line, with its arguments indented below it; for
         // example, a command C with arguments a and b gives the lines "C", "   a", "   b".
         foreach (var commandNameToArgsStringsKvp in data) {
            stringBuilder.AppendFormat("{0}{1}", commandNameToArgsStringsKvp.Key, Environment.NewLine);
            foreach (var argString in commandNameToArgsStringsKvp.Value)
               stringBuilder.AppendFormat("   {0}{1}", argString, Environment.NewLine);
         }

         Log.DebugFormat("Device [{0}] supports the following commands and args:{1}{2}", response.Command.DeviceNameOfResponse, Environment.NewLine, stringBuilder.ToString());
      }
   }
}
