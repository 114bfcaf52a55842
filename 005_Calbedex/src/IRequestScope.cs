/*
 * Disposable page scope that attaches pages, navigates, refreshes and sets busy state; dispose it
 * when finished.
 */
using System;

public interface IRequestScope : IDisposable
{
    void Attach(LocalizedStrings.PageKey page);
    void Navigate(string url);
    void Refresh();
    void SetBusy(bool busy);
}
