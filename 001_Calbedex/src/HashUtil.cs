/*
 * Computes MD5 digests of text, byte arrays, streams and sorted sets of files, and returns them as
 * Base64 (optionally made URL-safe) or as hex strings. A container element accepts only ChildItem
 * children with distinct keys and writes them as XML, and it yields nothing when it is empty.
 * ProcessRunner starts an executable from the application's base directory with its output
 * redirected. It polls the process every 250 ms against a time limit and a paged-memory limit,
 * kills it when either limit is passed, and turns limit breaches or non-zero exit codes into
 * exceptions that carry the captured output. It also creates randomly named temp directories and
 * provides readers that delete their file or directory when closed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

internal static class HashUtil
{
	/// <summary>
	/// Replaces the two Base64 characters that are not URL-safe, '+' and '/', with '-' and '_',
	/// then removes every occurrence of a further resolved string.
	/// </summary>
	private static string ToUrlSafe(string a)
	{
		string text = a;
		return text.Replace('+', '-').Replace('/', '_').Replace(StringResolver.Resolve(539581445), string.Empty);
	}

	/// <summary>
	/// Null input returns null; otherwise the UTF-16 bytes of the text are hashed through
	/// GetMd5OfText and the Base64 digest is made URL-safe.
	/// </summary>
	public static string HashString(string a)
	{
		string text = a;
		string text2 = null;
		if (text == text2)
		{
			return null;
		}
		string a2 = a;
		return HashUtil.ToUrlSafe(HashUtil.GetMd5OfText(a2));
	}

	public static string HashBytes(byte[] a)
	{
		byte[] array = a;
		byte[] array2 = null;
		if (array == array2)
		{
			return null;
		}
		byte[] a2 = a;
		return HashUtil.ToUrlSafe(HashUtil.GetMd5Base64(a2));
	}

	public static string HashStream(Stream a)
	{
		Stream stream = a;
		Stream stream2 = null;
		if (stream == stream2)
		{
			return null;
		}
		Stream a2 = a;
		return HashUtil.ToUrlSafe(HashUtil.GetMd5Base64FromStream(a2));
	}

	public static string GetMd5OfText(string a)
	{
		string text = a;
		string text2 = null;
		if (text == text2)
		{
			return null;
		}
		// Encoding.Unicode is UTF-16 little-endian, so "A" is hashed as the two bytes 0x41 0x00;
		// the digest therefore differs from GetMd5Hex's digest of the same text.
		Encoding unicode = Encoding.Unicode;
		string s = a;
		return HashUtil.GetMd5Base64(unicode.GetBytes(s));
	}

	public static string GetMd5Base64(byte[] a)
	{
		byte[] array = a;
		byte[] array2 = null;
		if (array == array2)
		{
			return null;
		}
		// MD5 always yields 16 bytes, so the Base64 string is 24 characters long before any
		// URL-safe changes.
		MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
		byte[] inArray = a;
		return Convert.ToBase64String(md5CryptoServiceProvider.ComputeHash(inArray));
	}

	public static string GetMd5Base64FromStream(Stream a)
	{
		Stream stream = a;
		Stream stream2 = null;
		if (stream == stream2)
		{
			return null;
		}
		// ComputeHash reads from the stream's current position to its end; the stream is left open
		// for the caller.
		MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
		Stream inputStream = a;
		return Convert.ToBase64String(md5CryptoServiceProvider.ComputeHash(inputStream));
	}

	/// <summary>
	/// Hashes the ASCII bytes of the text and appends each of the 16 digest bytes, formatted with a
	/// resolved format string.
	/// </summary>
	public static string GetMd5Hex(string a)
	{
		string result;
		using (MD5 md = MD5.Create())
		{
			byte[] bytes = Encoding.ASCII.GetBytes(a);
			byte[] array2 = md.ComputeHash(bytes);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < array2.Length; i++)
			{
				stringBuilder.Append(array2[i].ToString(StringResolver.Resolve(539580599)));
			}
			result = stringBuilder.ToString();
		}
		return result;
	}

	public static string NewRandomId()
	{
		// A fresh GUID supplies 16 new bytes on each call, and two more resolved strings are
		// stripped from the URL-safe hash.
		return HashUtil.HashBytes(Guid.NewGuid().ToByteArray()).Replace(StringResolver.Resolve(539580607), string.Empty).Replace(StringResolver.Resolve(539602908), string.Empty);
	}

	public static string ComputeFilesHash(IEnumerable<string> a)
	{
		// Sorting first makes the digest independent of the order in which paths are given;
		// OrderBy uses the default culture-aware string comparison.
		a = Enumerable.ToList<string>(Enumerable.OrderBy<string, string>(a, s => s));
		using (MD5 md = MD5.Create())
		{
			int num = Enumerable.Count<string>(a);
			int num2 = 0;
			using (IEnumerator<string> enumerator = a.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string text = enumerator.Current;
					// Each file adds its lower-cased path as UTF-8 and then its full contents, so
					// both renaming and editing a file change the result.
					byte[] bytes = Encoding.UTF8.GetBytes(text.ToLower());
					md.TransformBlock(bytes, 0, bytes.Length, bytes, 0);
					byte[] array = File.ReadAllBytes(text);
					// The last file's bytes go through TransformFinalBlock, because md.Hash can
					// only be read after the digest has been finalized.
					if (num2 == num - 1)
					{
						md.TransformFinalBlock(array, 0, array.Length);
					}
					else
					{
						md.TransformBlock(array, 0, array.Length, array, 0);
					}
					num2++;
				}
			}
			return Convert.ToBase64String(md.Hash);
		}
	}

}

internal sealed class ElementContainer : ElementNode
{
	[SpecialName]
	public override string GetElementName()
	{
		return StringResolver.Resolve(539619777);
	}

	public sealed override void AddChild(ElementNode a)
	{
		// Any node that is not a ChildItem is rejected, and the message names the expected type
		// and the actual type name.
		ChildItem value = a as ChildItem;
		if (value == null)
		{
			throw new InvalidCastException(string.Format(StringResolver.Resolve(539561165), StringResolver.Resolve(539560994), typeof(ChildItem), a.GetType().Name));
		}
		// Children are compared by GetKey(); adding a second child with an equal key throws instead
		// of being stored.
		if (Enumerable.Any<ChildItem>(Enumerable.Cast<ChildItem>(this.GetChildren()), new Func<ChildItem, bool>(item => item.GetKey() == value.GetKey())))
		{
			throw new ArgumentException(StringResolver.Resolve(539558908));
		}
		base.AddChild(value);
	}

	public override XElement ToXml()
	{
		// XElement.Add ignores null, so an empty container leaves nothing behind when its result
		// is added to a parent element.
		if (!CollectionHelpers.HasItems<ElementNode>(this.GetChildren()))
		{
			return null;
		}
		// The base class builds the element itself, and each child's XML is appended in the order
		// GetChildren returns.
		XElement xelement = base.ToXml();
		using (IEnumerator<ChildItem> enumerator = Enumerable.Cast<ChildItem>(this.GetChildren()).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ChildItem value = enumerator.Current;
				xelement.Add(value.ToXml());
			}
		}
		return xelement;
	}
}

public sealed class SlotHolder
{
	/// <summary>
	/// Always created with three entries, each holding PointD's default value until it is assigned.
	/// </summary>
	public PointD[] Items = new PointD[3];

	public SlotHolder()
	{
	}
}

internal class ProcessRunner
{
	private static string GetTempRoot()
	{
		// When TempDirectory is set it replaces the system temp folder; when it is null,
		// Path.GetTempPath is used.
		string text = ProcessRunner.TempDirectory;
		if (text == null)
		{
			text = Path.GetTempPath();
		}
		return text;
	}

	/// <summary>
	/// b is a limit in seconds and e is a paged-memory limit in bytes. The method returns true once
	/// the process has exited, leaving x as Running. It returns false, with x set to MemoryExceeded
	/// or TimedOut, after CheckLimits has tried to kill the process. With b = 30 the deadline falls
	/// 30 seconds after the call.
	/// </summary>
	public static bool WaitForProcessExit(Process a, int b, double e, out ProcessRunner.WaitResult x)
	{
		x = ProcessRunner.WaitResult.Running;
		DateTime now = DateTime.Now;
		DateTime dateTime = now.AddSeconds((double)b);
		for (;;)
		{
			if (a.HasExited)
			{
				break;
			}
			x = ProcessRunner.CheckLimits(a, dateTime, e);
			if (x != ProcessRunner.WaitResult.Running)
			{
				return false;
			}
			Thread.Sleep(250);
		}
		return true;
	}

	/// <summary>
	/// Works like WaitForProcessExit, but it awaits Task.Delay instead of blocking the thread and
	/// returns the flag and the result as a tuple.
	/// </summary>
	public static async Task<ValueTuple<bool, ProcessRunner.WaitResult>> WaitForProcessExitAsync(Process a, int b, double e)
	{
		DateTime now = DateTime.Now;
		DateTime endTime = now.AddSeconds((double)b);
		for (;;)
		{
			if (a.HasExited)
			{
				return new ValueTuple<bool, ProcessRunner.WaitResult>(true, ProcessRunner.WaitResult.Running);
			}
			ProcessRunner.WaitResult result = ProcessRunner.CheckLimits(a, endTime, e);
			if (result != ProcessRunner.WaitResult.Running)
			{
				return new ValueTuple<bool, ProcessRunner.WaitResult>(false, result);
			}
			await Task.Delay(250);
		}
	}

	private static ProcessRunner.WaitResult CheckLimits(Process a, DateTime b, double e)
	{
		ProcessRunner.WaitResult result;
		try
		{
			// Refresh discards cached process data so that the memory reading is current. Errors
			// from reading it are swallowed, so the deadline check below still runs.
			a.Refresh();
			if (a.PagedMemorySize64 > e)
			{
				try
				{
					// Failures to kill are ignored, so the breach is still reported if the process
					// has already ended.
					a.Kill();
				}
				catch
				{
				}
				result = ProcessRunner.WaitResult.MemoryExceeded;
				return result;
			}
		}
		catch
		{
		}
		if (DateTime.Now >= b)
		{
			try
			{
				a.Kill();
			}
			catch
			{
			}
			return ProcessRunner.WaitResult.TimedOut;
		}
		result = ProcessRunner.WaitResult.Running;
		return result;
	}

	protected static ProcessRunner.ProcessException CreateException(string a, string b, string e, Process x)
	{
		string text = ProcessRunner.BuildDetails(e, b);
		// The whole-second total of the CPU time is taken, so 75 seconds of CPU time is reported
		// as 75.
		long num = (long)x.TotalProcessorTime.TotalSeconds;
		return new ProcessRunner.ProcessException(a + text, num);
	}

	private static string BuildDetails(string a, string b)
	{
		// Resolved text surrounds a. After it comes the last line of output b that starts with a
		// resolved prefix, or a resolved default if b is null or no line matches. Because lines
		// are split only on '\n', they can keep a trailing '\r'.
		string result = StringResolver.Resolve(539549958) + a + StringResolver.Resolve(539550061);
		string text = StringResolver.Resolve(539550052);
		if (b != null)
		{
			using (IEnumerator<string> enumerator = (from aa in b.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
			 where aa.StartsWith(StringResolver.Resolve(539550025))
			 select aa).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string value = enumerator.Current;
					text = value;
				}
			}
		}
		result += text;
		return result;
	}

	protected static ProcessStartInfo CreateStartInfo(string a, string b, string e)
	{
		ProcessStartInfo processStartInfo = new ProcessStartInfo
		{
			CreateNoWindow = true,
			UseShellExecute = false
		};
		// The executable is resolved against the application's base directory, not the working
		// directory; redirecting output requires UseShellExecute to be false.
		processStartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, b);
		processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
		processStartInfo.Arguments = a;
		processStartInfo.Verb = e;
		processStartInfo.RedirectStandardOutput = true;
		return processStartInfo;
	}

	protected static StringBuilder CaptureOutput(Process a)
	{
		StringBuilder output = new StringBuilder();
		// The handler is attached before Start, and BeginOutputReadLine needs an already started
		// process. The builder fills asynchronously, so it should be read only after the
		// parameterless WaitForExit has drained the output.
		a.OutputDataReceived += new DataReceivedEventHandler((sender, args) =>
		{
			if (args.Data != null)
			{
				output.AppendLine(args.Data);
			}
		});
		a.Start();
		a.BeginOutputReadLine();
		return output;
	}

	/// <summary>
	/// Exit code 0 returns normally. Codes 10, 11 and -1073741819 each throw their own resolved
	/// message. Any other code throws a message that contains the code and details built from e and
	/// x.
	/// </summary>
	protected static void ThrowOnExitCode(int a, string b, string e, string x)
	{
		string text;
		if (a == 0)
		{
			return;
		}
		if (a == 10)
		{
			throw new Exception(b + StringResolver.Resolve(539549876));
		}
		if (a == 11)
		{
			throw new Exception(b + StringResolver.Resolve(539549946));
		}
		if (a == -1073741819)
		{
			throw new NotSupportedException(StringResolver.Resolve(539549904));
		}
		try
		{
			text = b + StringResolver.Resolve(539549731) + a.ToString();
		}
		catch
		{
			text = b + StringResolver.Resolve(539549731) + a.ToString();
		}
		text += ProcessRunner.BuildDetails(e, x);
		throw new Exception(text);
	}

	protected static void RunProcess(ProcessStartInfo a, int b, double e, string x)
	{
		try
		{
			Process process = new Process
			{
				StartInfo = a
			};
			// An empty separator array makes Split break on whitespace, so the first argument
			// token becomes the label used in error details.
			string text = a.Arguments.Split(new char[0])[0];
			StringBuilder stringBuilder = ProcessRunner.CaptureOutput(process);
			string msg = string.Empty;
			ProcessRunner.WaitResult ald;
			if (ProcessRunner.WaitForProcessExit(process, b, e, out ald))
			{
				process.WaitForExit();
				ProcessRunner.ThrowOnExitCode(process.ExitCode, x, text, stringBuilder.ToString());
				return;
			}
			if (ald == ProcessRunner.WaitResult.MemoryExceeded)
			{
				// The limit is shown in millions of bytes, so e = 2,000,000,000 appears as 2000.
				msg = x + StringResolver.Resolve(539549708) + (e / 1000000.0).ToString() + StringResolver.Resolve(539549781);
			}
			if (ald == ProcessRunner.WaitResult.TimedOut)
			{
				msg = x + StringResolver.Resolve(539549770) + b.ToString() + StringResolver.Resolve(539551637);
			}
			process.WaitForExit();
			throw ProcessRunner.CreateException(msg, stringBuilder.ToString(), text, process);
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	protected static Process StartProcess(ProcessStartInfo a)
	{
		Process result;
		try
		{
			result = Process.Start(a);
		}
		catch (Exception ex)
		{
			throw ex;
		}
		return result;
	}

	protected static string WrapWithSeparators(string a)
	{
		return StringResolver.Resolve(539547281) + a + StringResolver.Resolve(539547281);
	}

	protected static string CreateTempFilePath()
	{
		string text = string.Empty;
		// Up to ten random directory names are tried, stopping at the first one created. If every
		// attempt fails, the resolved file name is combined with an empty string.
		for (int i = 0; i < 10; i++)
		{
			try
			{
				text = Path.Combine(ProcessRunner.GetTempRoot(), Path.GetRandomFileName());
				Directory.CreateDirectory(text);
				break;
			}
			catch
			{
			}
		}
		return Path.Combine(text, StringResolver.Resolve(539551627));
	}

	protected static string CreateTempDirPath()
	{
		string text = string.Empty;
		for (int i = 0; i < 10; i++)
		{
			try
			{
				text = Path.Combine(ProcessRunner.GetTempRoot(), Path.GetRandomFileName());
				Directory.CreateDirectory(text);
				break;
			}
			catch
			{
			}
		}
		return text;
	}

	public static string TempDirectory;

	/// <summary>
	/// Running is also what a normal exit reports, since the wait methods leave it unchanged in
	/// that case.
	/// </summary>
	public enum WaitResult
	{
		MemoryExceeded = 0,
		TimedOut = 1,
		Running = 2
	}

	/// <summary>
	/// ElapsedSeconds holds the whole seconds of CPU time supplied by CreateException, and ToString
	/// places it before the standard exception text.
	/// </summary>
	public sealed class ProcessException : Exception
	{
		public ProcessException(string a, long b) : base(a)
		{
			this.ElapsedSeconds = b;
		}

		public override string ToString()
		{
			return StringResolver.Resolve(539549986) + this.ElapsedSeconds.ToString() + StringResolver.Resolve(539549969) + base.ToString();
		}

		public long ElapsedSeconds;

	}

	public sealed class TempDirectoryReader : StreamReader
	{
		public TempDirectoryReader(string path) : base(path)
		{
		}

		public override void Close()
		{
			// The file name is captured before base.Close because the stream cannot be used after
			// closing. The whole containing directory is then deleted recursively, which matches
			// paths from CreateTempFilePath.
			string name = (base.BaseStream as FileStream).Name;
			base.Close();
			try
			{
				string directoryName = Path.GetDirectoryName(name);
				Directory.Delete(directoryName, true);
			}
			catch
			{
			}
		}

	}

	protected sealed class TempFileReader : StreamReader
	{
		public TempFileReader(string path) : base(path)
		{
		}

		public override void Close()
		{
			// Only the file itself is deleted, and any failure to delete it is ignored.
			string name = (base.BaseStream as FileStream).Name;
			base.Close();
			try
			{
				string path = name;
				File.Delete(path);
			}
			catch
			{
			}
		}

	}
}
