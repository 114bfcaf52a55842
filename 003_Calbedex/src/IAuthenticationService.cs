/*
 * Authentication contract: callers subscribe to status and busy events, request a result for a URL
 * and an owner window handle, optionally for a CAD program, read credentials, or log out.
 */
using System;
using System.Net;
using Calbedex.Plugins.Core.Client.Shared.Models;
using ProgressEventArgs2 = TextEventArgs;

public interface IAuthenticationService
{
    void SubscribeStatusChanged(EventHandler<ProgressEventArgs2> handler);
    void UnsubscribeStatusChanged(EventHandler<ProgressEventArgs2> handler);
    void SubscribeBusyChanged(EventHandler<bool> handler);
    void UnsubscribeBusyChanged(EventHandler<bool> handler);
    ProgressEventArgs2 GetResult(string url, IntPtr ownerHandle);
    ProgressEventArgs2 GetResult(string url, IntPtr ownerHandle, CadProgram program);
    void Logout();
    NetworkCredential GetCredentials();
}
