/*
 * Owns a native pointer to a credential structure. ReadStructure marshals that memory into a
 * CredentialBlob. ReleaseHandle, run by the critical-handle base on disposal or finalization,
 * passes the pointer to CredentialNativeMethods.CredFree. Zero and -1 count as invalid, and
 * reading an invalid handle throws InvalidOperationException.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

internal sealed class NativeStructHandle : CriticalHandleZeroOrMinusOneIsInvalid
{
    internal NativeStructHandle(nint pointer)
    {
        this.SetHandle(pointer);
    }

    internal CredentialBlob ReadStructure()
    {
        if (this.IsInvalid)
        {
            throw new InvalidOperationException(StringTable.Get(1874120106));
        }

        return new CredentialBlob((CredentialNativeMethods.NativeCredential)Marshal.PtrToStructure(this.handle, typeof(CredentialNativeMethods.NativeCredential)));
    }

    protected override bool ReleaseHandle()
    {
        if (!this.IsInvalid)
        {
            CredentialNativeMethods.CredFree(handle);
            this.SetHandleAsInvalid();
            return true;
        }

        return false;
    }
}
