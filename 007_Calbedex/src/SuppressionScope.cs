/*
 * Disposable scope whose first Dispose call calls SetBusyState(true, false) on the message box
 * service; later Dispose calls do nothing.
 */
using System;

internal sealed class SuppressionScope : IDisposable
{
    bool disposed = false;

    protected void ReleaseResources(bool disposing)
    {
        // The disposed flag makes repeated Dispose calls a no-op.
        if (!disposed)
        {
            if (disposing)
            {
                MessageBoxService.GetService().SetBusyState(true, false);
            }
            disposed = true;
        }
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
