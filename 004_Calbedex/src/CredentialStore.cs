/*
 * Writes, reads and deletes stored network credentials through native credential calls, addressed
 * by a target name. Writing persists the credential with Enterprise scope and throws
 * Win32Exception on failure. Reading returns null when nothing is stored or conversion fails.
 * Deleting always uses the Generic credential type.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

public static class CredentialStore
{
	/// <summary>
	/// Last-error code that ReadCredential turns into a null result instead of an exception.
	/// </summary>
	private const int ErrorNotFound = 1168;

	public static bool WriteCredential(string target, NetworkCredential credential)
	{
		Credential data = new Credential(credential);
		data.TargetName = target;
		data.Persist = CredentialNative.CredentialPersist.Enterprise;
		CredentialNative.CredentialInfo info = data.ToNative();
		// On failure this throws rather than returning false, so callers only ever see true.
		if (CredentialNative.CredWriteW(ref info, 0u))
		{
			return true;
		}
		int error = Marshal.GetLastWin32Error();
		throw new Win32Exception(error, string.Format(StringTable.Get(-1170372530), error, target));
	}

	public static NetworkCredential ReadCredential(string target, CredentialType type)
	{
		if (!CredentialNative.CredReadW(target, (CredentialNative.CredentialType)type, 0, out nint pointer))
		{
			int error = Marshal.GetLastWin32Error();
			// A missing credential is a normal outcome and returns null; any other read error
			// throws with the target and type in the message.
			if (error == ErrorNotFound)
			{
				return null;
			}
			throw new Win32Exception(error, string.Format(StringTable.Get(-1170372454), error, target, type));
		}
		try
		{
			// Disposing the handle releases the native buffer after the credential has been copied
			// out; any exception during conversion yields null.
			using (CredentialHandle handle = new CredentialHandle(pointer))
			{
				return handle.GetCredential().ToNetworkCredential();
			}
		}
		catch (Exception)
		{
			return null;
		}
	}

	public static bool DeleteCredential(string target)
	{
		// Only Generic credentials are deleted, whatever type they were written or read with.
		if (CredentialNative.CredDeleteW(target, CredentialNative.CredentialType.Generic, 0))
		{
			return true;
		}
		int error = Marshal.GetLastWin32Error();
		throw new Win32Exception(error, string.Format(StringTable.Get(-1170371782), error, target));
	}

	public enum CredentialType : uint
	{
		Generic = 1u,
		Windows = 2u,
		CertificateBased = 3u,
	}
}
