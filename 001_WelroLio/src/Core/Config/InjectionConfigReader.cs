/*
 * Reads the assembly names listed in an XML config file: it takes the Name attribute of each
 * Assembly element under the StructureMap root. Any failure is logged, and the names read so far
 * are returned, so the caller may get an empty list and no exception.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using log4net;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config {
   [InjectedSingleton]
   public class InjectionConfigReader : IInjectionConfigReader {
      private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

      public IEnumerable<string> GetAssemblyNames(string configFilePath) {
         var assemblyNames = new List<string>();
         // With a null XmlResolver, Load does not fetch external DTDs or entities named in the
         // file.
         var xmlDocument = new XmlDocument { XmlResolver = null };
         try {
            xmlDocument.Load(configFilePath);
            var nodes = xmlDocument.SelectNodes("StructureMap/Assembly");
            if (nodes != null)
               foreach (XmlNode node in nodes)
                  assemblyNames.Add(node.Attributes["Name"].InnerText);
         }
         catch (Exception e) {
            if (IsLogErrorEnabled)
               Log.ErrorFormat("There was an exception parsing config file [{0}]:{1}{2}", configFilePath, Environment.NewLine, e);
         }
         // A missing or malformed file gives an empty list.
         return assemblyNames;
      }
   }
}
