/*
 * Declares attribute classes used as metadata markers for code-analysis tooling; none contains
 * logic, and only three expose properties that hold their constructor arguments. AttributeUsage on
 * each one limits which code elements may carry it, whether it may repeat, and whether reflection
 * sees it on derived or overriding members.
 */
using System;

namespace JetBrains.Annotations
{
	/// <summary>
	/// Marks a constructor or method whose parameter, named by FormatParameterName, holds a
	/// composite format string; it may be applied only once per member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		public StringFormatMethodAttribute(string formatParameterName) { FormatParameterName = formatParameterName; }
		public string FormatParameterName { get; private set; }
	}
	/// <summary>
	/// Parameter-only marker that carries no data.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public sealed class InvokerParameterNameAttribute : Attribute { 
		public InvokerParameterNameAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class LocalizationRequiredAttribute : Attribute { 
		/// <summary>
		/// The parameterless form chains to the bool overload with true, so Required is true unless
		/// false is passed explicitly.
		/// </summary>
		public LocalizationRequiredAttribute() : this(true) { } 
		public LocalizationRequiredAttribute(bool required) { Required = required; } 
		public bool Required { get; private set; } 
	}
	/// <summary>
	/// The class applies itself, recording typeof(Attribute) as the base type; AllowMultiple lets
	/// one class name several base types.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true), BaseTypeRequired(typeof(Attribute))]
	public sealed class BaseTypeRequiredAttribute : Attribute { 
		public BaseTypeRequiredAttribute([NotNull] Type baseType) { BaseType = baseType; } 
		[NotNull] public Type BaseType { get; private set; } 
	}
	/// <summary>
	/// AllowMultiple is left at its default of false.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
	public sealed class InstantHandleAttribute : Attribute { 
		public InstantHandleAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.Method, Inherited = true)]
	public sealed class PureAttribute : Attribute { 
		public PureAttribute() { } 
	}
	/// <summary>
	/// Assembly-level attributes that may repeat, so several format strings can be declared.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute { 
		public AspMvcAreaMasterLocationFormatAttribute(string format) { } 
	}
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute { 
		public AspMvcAreaPartialViewLocationFormatAttribute(string format) { } 
	}
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute { 
		public AspMvcAreaViewLocationFormatAttribute(string format) { } 
	}
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcMasterLocationFormatAttribute : Attribute { 
		public AspMvcMasterLocationFormatAttribute(string format) { } 
	}
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute { 
		public AspMvcPartialViewLocationFormatAttribute(string format) { } 
	}
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcViewLocationFormatAttribute : Attribute { 
		public AspMvcViewLocationFormatAttribute(string format) { } 
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcMasterAttribute : Attribute { 
		public AspMvcMasterAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcModelTypeAttribute : Attribute { 
		public AspMvcModelTypeAttribute() { } 
	}
	/// <summary>
	/// Derives from PathReferenceAttribute rather than directly from Attribute, as does
	/// AspMvcViewAttribute below.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
	public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute { 
		public AspMvcPartialViewAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class AspMvcSupressViewErrorAttribute : Attribute { 
		public AspMvcSupressViewErrorAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcDisplayTemplateAttribute : Attribute { 
		public AspMvcDisplayTemplateAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcEditorTemplateAttribute : Attribute { 
		public AspMvcEditorTemplateAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcTemplateAttribute : Attribute { 
		public AspMvcTemplateAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
	public sealed class AspMvcViewAttribute : PathReferenceAttribute { 
		public AspMvcViewAttribute() { } 
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public sealed class AspMvcActionSelectorAttribute : Attribute { 
		public AspMvcActionSelectorAttribute() { } 
	}
	/// <summary>
	/// Sets Inherited = true explicitly; the ASP.NET MVC markers above leave Inherited at its
	/// default, which is also true.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
	public sealed class RazorSectionAttribute : Attribute { 
		public RazorSectionAttribute() { } 
	}
}
