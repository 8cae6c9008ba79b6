using System;

namespace JetBrains.Annotations
{
	// The annotations the files use that the local copy (Annotations.cs) lacks; code analysis hints only.
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
	public sealed class NotNullAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class UsedImplicitlyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Parameter)]
	public class PathReferenceAttribute : Attribute { }
}
