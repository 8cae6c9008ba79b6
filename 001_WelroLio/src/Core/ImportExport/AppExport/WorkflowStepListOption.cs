namespace WelroLio.Core.ImportExport.AppExport
{
	/// <summary>
	/// A choice offered by a workflow step option whose type is 'List'.
	/// </summary>
    public class WorkflowStepListOption
    {
        public WorkflowStepListOption()
        {
        }

        /// <summary>
        /// With no display name given, the value is shown as is.
        /// </summary>
        public WorkflowStepListOption(string value, string displayName=null)
        {
            Value = value;
            DisplayName = displayName ?? value;
        }

        public string Value { get; set; }
        public override string ToString()
        {
            return Value;
        }
        public string DisplayName { get; set; }
    }
}
