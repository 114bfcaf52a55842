/*
 * Supplies font geometry readers in two ways. Raw font bytes are written to a file in a fresh
 * GUID-named folder under the search path and loaded as a FontFace. A font can also be resolved by
 * family name, italic and bold through WPF's Typeface. Each created folder is recorded in
 * tempFolders so the finalizer can try to delete it, and the finalizer also disposes and nulls
 * every cached FontFace in LoadCache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed class TempFontProvider : CacheStore
{
    protected string basePath;
    protected List<string> tempFolders = new List<string>();

    public TempFontProvider(string searchpath) : base(null, null, false) => basePath = searchpath;

    ~TempFontProvider()
    {
        // Keys are copied with ToList because the loop writes to LoadCache while iterating.
        foreach (var key in LoadCache.Keys.ToList())
        {
            // The direct cast throws if a cached value is not a FontFace.
            var face = (FontFace)LoadCache[key];
            if (face != null)
                face.Dispose();
            LoadCache[key] = null;
        }

        foreach (var path in tempFolders)
        {
            if (!System.IO.Directory.Exists(path))
                continue;
            foreach (var file in System.IO.Directory.GetFiles(path))
            {
                // Exceptions are swallowed because an exception escaping a finalizer would end the
                // process.
                try
                {
                    System.IO.File.Delete(file);
                    System.IO.Directory.Delete(path);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }

    public override IGeometryReader LoadFont(byte[] scriptdata, FontFlags fontmanager)
    {
        // Null or empty data returns null without creating a folder.
        if (scriptdata != null && scriptdata.Length != 0)
            try
            {
                var guid = System.Guid.NewGuid();
                var tempFolder = System.IO.Path.Combine(basePath, guid.ToString());
                // The folder is recorded before it is created, so the finalizer still tries to
                // remove it if a later step throws.
                tempFolders.Add(tempFolder);
                System.IO.Directory.CreateDirectory(tempFolder);
                var tempPath = System.IO.Path.Combine(tempFolder, StringResolver.Resolve(539549498));
                System.IO.File.WriteAllBytes(tempPath, scriptdata);
                // Resets the file attributes to Normal, clearing flags such as read-only.
                System.IO.File.SetAttributes(tempPath, System.IO.FileAttributes.Normal);
                var result = new FontFace(new System.Uri(tempPath), fontmanager);
                // When the face is not reported as loaded, or any step throws, the method falls
                // through to null. The written file stays on disk until finalization.
                if (result.IsLoaded2())
                    return result;
            }
            catch
            {
            }

        return null;
    }

    public override IGeometryReader CreateFont(string fontname, bool italic, bool bold)
    {
        var family = new FontFamily(fontname);
        var style = italic ? FontStyles.Italic : FontStyles.Normal;
        var weight = bold ? FontWeights.Bold : FontWeights.Normal;
        
        var typeFace = new Typeface(family, style, weight, FontStretches.Normal);
        try
        {
            // Fails when no glyph typeface matches the requested family, style and weight. Both
            // that case and an exception end in the null default.
            if (typeFace.TryGetGlyphTypeface(out var t))
                return new FontFace(t);
        }
        catch (System.Exception)
        {
        }

        return default;
    }

    public override bool IsSupported() => true;
}
