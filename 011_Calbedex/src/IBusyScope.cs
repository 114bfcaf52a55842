using System;

/// <summary>
/// Busy indicator that ends when disposed.
/// </summary>
public interface IBusyScope : IDisposable
{
    void Dismiss(MessageCatalog.FormattedMessage p0);

    void SetMessage(string p0);

    void ResetState();

    void SetInteractive(bool p0);
}
