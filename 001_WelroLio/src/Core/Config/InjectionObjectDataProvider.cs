/*
 * Lets WPF markup obtain objects from the injection container. When the data provider runs its
 * query, the type set through TypeToInject is resolved and handed to OnQueryFinished as the
 * provider's data.
 */
using System;
using System.Reflection;
using System.Windows.Data;
using log4net;
using StructureMap;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Allows us to use Structuremap with XAML
    /// </summary>
    public class InjectionObjectDataProvider : ObjectDataProvider
    {
        private Type _typeToInject;
        
        /// <summary>
        /// Write-only, since markup only assigns it; it must be set before the query runs.
        /// </summary>
        public Type TypeToInject
        {
            set
            {
                _typeToInject = value;
            }
        }

        public object ProvidedInstance { get; set; }

        protected override void BeginQuery()
        {
            try
            {
                ProvidedInstance = InjectionContainerHolder.GetInstance(_typeToInject);
            }
            catch (Exception ex)
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("InjectionObjectDataProvider: Got an error while loading type [{0}]{1}{2}", _typeToInject.Name, System.Environment.NewLine, ex);
                }

                // Rethrown after logging so the failure keeps its original stack; OnQueryFinished
                // is not reached in that case.
                throw;
            }

            OnQueryFinished(ProvidedInstance);
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
    }
}
