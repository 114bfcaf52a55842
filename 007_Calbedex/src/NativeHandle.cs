/*
 * Wraps a native credential pointer as a critical handle: ReadStructure marshals the pointed-to
 * Credential into a CredentialInfo, and release frees the memory through CredFree.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

internal sealed class NativeHandle : CriticalHandleZeroOrMinusOneIsInvalid
{
    internal NativeHandle(IntPtr preexistingHandle)
    {
        SetHandle(preexistingHandle);
    }

    internal CredentialInfo ReadStructure()
    {
        // Zero and -1 count as invalid in the base class, so the method throws rather than marshal
        // from those pointers.
        if (IsInvalid)
        {
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372535686));
        }

        return new CredentialInfo((NativeCredentialMethods.Credential)Marshal.PtrToStructure(handle, typeof(NativeCredentialMethods.Credential)));
    }

    /// <summary>
    /// Frees only a valid handle and marks it invalid at once, so a repeated release returns false
    /// without freeing again.
    /// </summary>
    protected override bool ReleaseHandle()
    {
        if (!IsInvalid)
        {
            NativeCredentialMethods.CredFree(handle);
            SetHandleAsInvalid();
            return true;
        }
        return false;
    }
}
