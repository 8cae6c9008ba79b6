/*
 * Marks a plugin interface whose implementations are loaded only when their app level matches;
 * passing true to the constructor switches that check on.
 */
using System;

namespace WelroLio.Core.Config
{
   [AttributeUsage(AttributeTargets.Interface)]
   public class AppLevelVerifiedPluginInterfaceAttribute : Attribute
   {
      public bool IsVerifiedInterface { get; private set; }

      public AppLevelVerifiedPluginInterfaceAttribute(bool specifyingRequiresAppLevelKey)
      {
         IsVerifiedInterface = specifyingRequiresAppLevelKey;
      }
   }
}
