/*
 * Checks whether the running executable's configuration file declares a WCF client endpoint with a
 * given name. Each call opens the configuration again, takes the system.serviceModel section
 * group, and scans its client endpoint elements in order, returning true at the first match.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using WelroLio.Core.Config;
using System.Configuration;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class AppConfigUtility : IAppConfigUtility
    {
        public bool HasConfiguredEndpoint(string endpointName)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModel = ServiceModelSectionGroup.GetSectionGroup(config);
            
            // Without a serviceModel group in the configuration there can be no client endpoints
            // to match.
            if (serviceModel == null)
            {
                return false;
            }
            
            ChannelEndpointElementCollection endpointCollection = serviceModel.Client.Endpoints;
            
            foreach (ChannelEndpointElement element in endpointCollection)
            {
                // Names match regardless of case, so "Registration" and "registration" count as
                // the same endpoint.
                if (element.Name.Equals(endpointName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
