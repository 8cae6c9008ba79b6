/*
 * Records each given instance ID by appending it to the shutDownList field.
 */
namespace QuickPDFDLL0723
{
    partial class DLL
    {
        public void RegisterForShutdown(int instanceID)
        {
            shutDownList.Add(instanceID);
        }
    }
}
