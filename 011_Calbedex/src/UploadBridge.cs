/*
 * Exposes the upload plugin by wiring logging and progress callbacks into the static
 * Plugin_Interacting_AbstractCore at construction, then handing uploads, assembly registration and
 * credential lookup to helpers.
 */
using System;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using Calbedex.Plugins.Core.Client.Shared.Models;

[ComVisible(false)]
public sealed class UploadBridge : Plugin_Upload
{
	/// <inheritdoc />
	public event EventHandler<UploadResult> Completed;

	/// <inheritdoc />
	public event EventHandler<bool> StateChanged;

	public UploadBridge()
	{
		// These are static hooks, so each new instance sets them again for the whole process.
		Plugin_Interacting_AbstractCore.LogError = LogErrorRecursively;
		Plugin_Interacting_AbstractCore.LogDebug = LogDebug;
		Plugin_Interacting_AbstractCore.OnCompleted(delegate(object s, UploadResult e)
		{
			this.Completed?.Invoke(s, e);
		});
		Plugin_Interacting_AbstractCore.OnInProgress(delegate(object _, bool completed)
		{
			this.StateChanged?.Invoke(_, completed);
		});
	}

	private static void LogDebug(string message)
	{
		Log.Debug(message, null);
	}

	private static void LogError(string message, Exception exception)
	{
		// Authentication, authorization and limitation failures are logged as warnings; anything
		// else is logged as an exception.
		if (exception is ServiceExceptions.NotAuthenticationOrAuthorizedR7Exception || exception is ServiceExceptions.NotAuthenticationOrAuthorizedR4Exception || exception is ServiceExceptions.R7LimitationException)
		{
			Log.Warning(message, exception);
		}
		else
		{
			Log.Exception(message, exception);
		}
	}

	private static void LogErrorRecursively(string message, Exception exception)
	{
		// A null exception throws here.
		if (exception.InnerException != null)
		{
			// Inner exceptions are logged first, each with its parent's message. Example: for A
			// wrapping B wrapping C, the order is (B.Message, C), (A.Message, B), then (message,
			// A).
			LogErrorRecursively(exception.Message, exception.InnerException);
		}
		LogError(message, exception);
	}

	/// <inheritdoc />
	public UploadResult UploadFile(string filePath, IntPtr windowHandle)
	{
		// Uses the CAD program reported by ModulesAndPlugins when the caller gives none.
		return UploadFile(filePath, windowHandle, ModulesAndPlugins.GetCadProgram());
	}

	/// <inheritdoc />
	public UploadResult UploadFile(string filePath, IntPtr windowHandle, CadProgram cadProgram)
	{
		// The second format string is filled in at call time with cadProgram and a name;
		// TransformName is passed as the name transform.
		return Plugin_Interacting_AbstractCore.Upload(filePath, TransformName, windowHandle, string.Format(CommandNamespaces.GetString(1319928576), cadProgram), (string name) => string.Format(CommandNamespaces.GetString(1319928566), cadProgram, name), Assembly.GetExecutingAssembly());
	}

	/// <inheritdoc />
	public void RegisterAssembly()
	{
		Plugin_Interacting_AbstractCore.RegisterAssembly(Assembly.GetExecutingAssembly());
	}

	/// <inheritdoc />
	public NetworkCredential GetCredentials()
	{
		// The credential is keyed by this assembly's file location under the Generic context.
		return CredentialHelper.GetCredentialFor(Assembly.GetExecutingAssembly().Location, CredentialHelper.BIMFrameworkContext.Generic);
	}

	internal static string TransformName(string name)
	{
		// The name is compressed first, and the result is turned into a path string.
		return new CompressedPath(Compression.Compress(name)).ToPath();
	}
}
