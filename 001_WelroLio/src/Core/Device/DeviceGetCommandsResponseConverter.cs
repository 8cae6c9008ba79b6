/*
 * Turns a device's get-commands response into a dictionary that maps each command name to its list
 * of argument strings. It copies the response data, then reads keys and array values by index.
 */
using System.Collections.Generic;
using XRite.DeviceServices;
using WelroLio.Core.Config;

namespace WelroLio.Core.Device {
   [InjectedSingleton]
   public class DeviceGetCommandsResponseConverter : IDeviceGetCommandsResponseConverter {
      public IDictionary<string, IEnumerable<string>> ConvertResponse(IXRDeviceCommandResponseWrapper response) {
         IXRDictionaryWrapper data = response.Data.CopyToDictionary();

         var returnDictionary = new Dictionary<string, IEnumerable<string>>();
         for (int i = 0; i < data.Count; i++) {
            // The key wrapper and the array wrapper are disposed at the end of each iteration,
            // after their strings have been copied out.
            using (IXRStringWrapper commandName = data.GetKey(i)) {
               var argStrings = new List<string>();
               using (var args = data.GetArrayValue(commandName.StringValue)) {
                  for (int j = 0; j < args.Count; j++)
                     argStrings.Add(args.GetStringValue(j));
               }
               // Add throws if the response holds the same command name twice.
               returnDictionary.Add(commandName.StringValue, argStrings);
            }
         }
         return returnDictionary;
      }
   }
}
