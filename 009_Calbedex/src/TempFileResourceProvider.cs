/*
 * Provides font readers, either from raw font bytes written to temporary files under basePath or
 * from installed fonts found by family name. Each byte load writes to a fresh subdirectory, and
 * the finalizer later disposes the stored faces and tries to remove those directories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed class TempFileResourceProvider : ObjectStoreBase
{
	protected string basePath;
	/// <summary>
	/// Keeps the subdirectories from every LoadFromBytes call, including calls that failed after
	/// the path was recorded.
	/// </summary>
	protected List<string> createdDirectories = new List<string>();

	public TempFileResourceProvider(string basePath) : base(null, null, false)
	{
		this.basePath = basePath;
	}

	~TempFileResourceProvider()
	{
		// The keys are copied to a list first, so entries can be set to null during the loop.
		foreach (string key in PrimaryStores.Keys.ToList())
		{
			GlyphFace face = (GlyphFace)PrimaryStores[key];
			face?.Dispose();
			PrimaryStores[key] = null;
		}
		foreach (string directory in createdDirectories)
		{
			if (!Directory.Exists(directory))
				continue;
			foreach (string file in Directory.GetFiles(directory))
			{
				// Exceptions from deleting are swallowed, so the finalizer never throws. A
				// directory that is still in use or not empty stays on disk.
				try
				{
					File.Delete(file);
					Directory.Delete(directory);
				}
				catch (Exception)
				{
				}
			}
		}
	}

	/// <summary>
	/// Null or empty data gives null. Otherwise the bytes go to a GUID-named subdirectory, so
	/// separate loads never clash, and the file attributes are reset to Normal.
	/// </summary>
	public override IStreamReader LoadFromBytes(byte[] data, DecodeOptions options)
	{
		if (data != null && data.Length != 0)
		{
			try
			{
				// The directory is recorded before it is created, so the finalizer also visits
				// directories from failed attempts.
				string directory = Path.Combine(basePath, Guid.NewGuid().ToString());
				createdDirectories.Add(directory);
				Directory.CreateDirectory(directory);
				string file = Path.Combine(directory, StringTable.kjf(1874166914));
				File.WriteAllBytes(file, data);
				File.SetAttributes(file, FileAttributes.Normal);
				GlyphFace face = new GlyphFace(new Uri(file), options);
				// A face that reports itself as unavailable is not returned, and the call falls
				// through to null. Any exception also ends in null.
				if (face.IsAvailable())
				{
					return face;
				}
			}
			catch
			{
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a WPF Typeface for the family name with normal stretch. It returns null when no glyph
	/// typeface can be resolved or when that lookup throws.
	/// </summary>
	public override IStreamReader CreateFromName(string name, bool italic, bool bold)
	{
		FontFamily family = new FontFamily(name);
		FontStyle style = italic ? FontStyles.Italic : FontStyles.Normal;
		FontWeight weight = bold ? FontWeights.Bold : FontWeights.Normal;
		Typeface typeface = new Typeface(family, style, weight, FontStretches.Normal);
		try
		{
			if (typeface.TryGetGlyphTypeface(out GlyphTypeface glyphTypeface))
			{
				return new GlyphFace(glyphTypeface);
			}
		}
		catch (Exception)
		{
		}
		return null;
	}

	public override bool SupportsCreateFromName()
	{
		return true;
	}
}
