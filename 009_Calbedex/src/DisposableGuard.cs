using System;

/// <summary>
/// Always remember to dispose of this object in the long run.
/// </summary>
sealed class DisposableGuard : IDisposable
{
    private bool disposed_ = false;

    /// <summary>
    /// The flag ensures repeated Dispose calls hide the local status only once.
    /// </summary>
    protected void ReleaseResources(bool disposing)
    {
        if (!disposed_)
        {
            if (disposing)
            {
                MessageBoxService.GetService().SetBusyState(true, false);
            }

            disposed_ = true;
        }
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
