/*
 * Base for disposable types. OnDispose runs at most once, either from Dispose, which also
 * suppresses finalization, or from the finalizer when Dispose was never called, so overrides may
 * run on the finalizer thread.
 */
using System;

namespace WelroLio.Core.StateTrackers
{
    public abstract class DisposableBase : IDisposable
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
