/*
 * Sign-in contract: callers subscribe to completion and busy events through Add/Remove pairs and
 * must call Remove to unsubscribe. They request a TextEventArgs result for a scope and an owner
 * window handle, optionally naming the CAD program, and can read network credentials or sign out.
 */
using AuthResult = TextEventArgs;
using System;
using System.Net;

public interface ICredentialProvider
{
    void AddCompleted(EventHandler<AuthResult> handler);
    void RemoveCompleted(EventHandler<AuthResult> handler);
    void AddBusyChanged(EventHandler<bool> handler);
    void RemoveBusyChanged(EventHandler<bool> handler);
    AuthResult Request(string scope, IntPtr ownerHandle);
    AuthResult Request(string scope, IntPtr ownerHandle, Calbedex.Plugins.Core.Client.Shared.Models.CadProgram program);
    void SignOut();
    NetworkCredential GetCredentials();
}
