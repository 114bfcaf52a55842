using System;
using System.IO;

internal sealed class FileCacheLayer : IMergeable
{
	private readonly string cachePath;

	private IMergeable upstream;

	/// <summary>
	/// The cache file name is the lowercased environment name plus a resolved suffix, so each
	/// environment keeps its own file.
	/// </summary>
	public FileCacheLayer(Calbedex.Plugins.Core.RPC.Environment environment)
	{
		string fileName = environment.ToString().ToLowerInvariant() + StringResolver.Resolve(539595363);
		cachePath = Path.Combine(AppUtilities.GetDataSubFolder(), fileName);
	}

	public string GetIdentifier()
	{
		// An absent or blank file is refilled from upstream when one is set. Without upstream the
		// read below still throws if the file does not exist.
		if (!File.Exists(cachePath) || string.IsNullOrWhiteSpace(File.ReadAllText(cachePath)))
		{
			FileLogger.Warn(StringResolver.Resolve(539595337) + cachePath + StringResolver.Resolve(539595140), null);
			if (upstream != null)
			{
				RefreshFrom(upstream);
			}
		}
		string text = File.ReadAllText(cachePath);
		if (string.IsNullOrWhiteSpace(text))
		{
			FileLogger.Warn(StringResolver.Resolve(539595236), null);
		}
		return text;
	}

	/// <summary>
	/// An empty source is refused with null; otherwise it becomes the upstream and this layer is
	/// returned for chaining.
	/// </summary>
	public IMergeable Combine(IMergeable other)
	{
		if (other.IsEmpty())
		{
			FileLogger.Warn(StringResolver.Resolve(539595283), null);
			return null;
		}
		upstream = other;
		return this;
	}

	public bool IsEmpty()
	{
		return this.upstream != null;
	}

	private void RefreshFrom(IMergeable source)
	{
		try
		{
			// A failed write is only logged, so the caller may then read a stale or blank file.
			File.WriteAllText(cachePath, source.GetIdentifier());
		}
		catch (Exception ex)
		{
			FileLogger.Warn(StringResolver.Resolve(539595042), ex);
		}
	}
}
