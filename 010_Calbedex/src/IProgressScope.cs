using System;

public interface IProgressScope : IDisposable
{
    void SetMessage(MessageCatalog.FormattedMessage message);

    void SetMessage(string message);

    void Complete();

    void SetCancelable(bool isCancelable);
}
