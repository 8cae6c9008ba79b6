using System;

namespace WelroLio.Core
{
	/// <summary>
	/// What DisposableBase offers: disposal through IDisposable, so its subclasses work in a using block.
	/// </summary>
	public interface IDisposableBase : IDisposable
	{
	}
}
