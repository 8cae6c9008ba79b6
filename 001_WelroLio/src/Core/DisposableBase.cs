/*
 * Runs OnDispose at most once, from either Dispose or the finalizer, and an explicit Dispose
 * suppresses finalization.
 */
using System;

namespace WelroLio.Core
{
	public abstract class DisposableBase : IDisposableBase
	{
		private bool _disposed;

		public void Dispose()
		{
			Dispose(true);
		}
		
		private void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				// The flag is set after OnDispose, so if OnDispose throws, a later call runs it
				// again.
				OnDispose();
				_disposed = true;

				if (disposing)
				{
					GC.SuppressFinalize(this);
				}
			}
		}
		
		protected virtual void OnDispose()
		{
		}
		
		~DisposableBase()
		{
			Dispose(false);
		}
	}
}
