/*
 * Loads font faces for the base loader in one of two ways. Raw font bytes are written to a fresh
 * GUID-named folder under rootPath and opened from disk. An installed family is looked up through
 * WPF typefaces. Every folder created is recorded in tempDirs, and the finalizer disposes the
 * cached faces and deletes the files in those folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed class FileResourceStore : FontFaceLoader
{
    protected string rootPath;
    /// <summary>
    /// Each folder CreateFace makes is added before the folder is created, so the finalizer also
    /// visits folders whose setup failed.
    /// </summary>
    protected List<string> tempDirs = new List<string>();

    public FileResourceStore(string rootPath) : base(null, null, false)
    {
        this.rootPath = rootPath;
    }

    ~FileResourceStore()
    {
        // The keys are copied to a list first because entries are overwritten inside the loop.
        foreach (string key in cachedFaces.Keys.ToList())
        {
            GlyphFontFace face = (GlyphFontFace)cachedFaces[key];
            if (face != null)
            {
                face.Dispose();
            }
            cachedFaces[key] = null;
        }
        foreach (string dir in tempDirs)
        {
            if (!Directory.Exists(dir))
            {
                continue;
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                try
                {
                    File.Delete(file);
                    Directory.Delete(dir);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Returns null for null or empty data, for any exception while writing or opening the file,
    /// and when the opened face reports itself invalid. The folder stays listed in every case.
    /// </summary>
    public override IFontMetrics CreateFace(byte[] data, LoadFlags flags)
    {
        if (data != null && data.Length != 0)
        {
            try
            {
                string dir = Path.Combine(rootPath, Guid.NewGuid().ToString());
                tempDirs.Add(dir);
                Directory.CreateDirectory(dir);
                string path = Path.Combine(dir, ResourceStringLoader.LookupString(1372484151));
                File.WriteAllBytes(path, data);
                File.SetAttributes(path, FileAttributes.Normal);
                GlyphFontFace face = new GlyphFontFace(new Uri(path), flags);
                if (face.IsValid())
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

    public override IFontMetrics CreateFaceFromFile(string familyName, bool italic, bool bold)
    {
        FontFamily family = new FontFamily(familyName);
        FontStyle style = italic ? FontStyles.Italic : FontStyles.Normal;
        FontWeight weight = bold ? FontWeights.Bold : FontWeights.Normal;
        Typeface typeface = new Typeface(family, style, weight, FontStretches.Normal);
        try
        {
            GlyphTypeface glyphTypeface;
            // When no installed font matches the family, style and weight, this fails and the
            // method returns null.
            if (typeface.TryGetGlyphTypeface(out glyphTypeface))
            {
                return new GlyphFontFace(glyphTypeface);
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    public override bool CanLoad()
    {
        return true;
    }
}
