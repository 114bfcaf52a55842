/*
 * Resolves a font for each text label and caches the readers it builds. ProcessEntries works
 * through three attempts in order: embedded font bytes loaded through LoadFont and cached in
 * LoadCache, then a font looked up by name through CreateFont and cached in NameCache, then a
 * fixed fallback font. Each attempt is keyed by BuildCacheKey, which combines the label's tag with
 * its flipped and reversed flags. A reader that accepts a label is stored in Fonts under that key,
 * and Substituted records whether character codes were used. Subclasses supply LoadFont,
 * CreateFont and IsSupported. Dispose clears the readers and disposes the shared SharpFont
 * library.
 */
using System;
using System.Collections.Generic;

public abstract class CacheStore
{
    /// <summary>
    /// Every TryRead call in this class receives this value ORed with the label's KeepSpacing, so
    /// setting it applies the stricter read to all labels.
    /// </summary>
    public bool Strict;

    protected SharpFont.Library fontLibrary = new SharpFont.Library();

    /// <summary>
    /// Final map from cache key to the reader that handled a label. The fallback path can store a
    /// null CreateFont result here, and Dispose allows for null entries.
    /// </summary>
    public Dictionary<string, IGeometryReader> Fonts = new Dictionary<string, IGeometryReader>();

    /// <summary>
    /// Holds label.UseCharCodes for keys loaded from embedded bytes. Holds false for keys loaded by
    /// name or through the fallback font.
    /// </summary>
    public Dictionary<string, bool> Substituted = new Dictionary<string, bool>();

    /// <summary>
    /// A reader is stored here before TryRead is tried, so a reader that fails one label stays
    /// cached. For non-PDF input, a failed key is then overwritten with null, so later labels with
    /// that key skip the embedded attempt.
    /// </summary>
    protected Dictionary<string, IGeometryReader> LoadCache = new Dictionary<string, IGeometryReader>();

    /// <summary>
    /// Same pattern as LoadCache, but for name-based readers, including the fallback font.
    /// </summary>
    public Dictionary<string, IGeometryReader> NameCache = new Dictionary<string, IGeometryReader>();

    /// <summary>
    /// Keys whose embedded font was loaded with the Reversed or Flipped flag.
    /// </summary>
    public HashSet<string> ModifiedFonts = new HashSet<string>();

    private Action<object> infoSink;

    private Action<object> errorSink;

    /// <summary>
    /// A FontException from this method is logged and treated as a failed load. Any other exception
    /// is logged and rethrown by TryLoadFont.
    /// </summary>
    public abstract IGeometryReader LoadFont(byte[] data, FontFlags flags);

    /// <summary>
    /// Builds a reader from a font name. A null result, or any result that is not an
    /// IGeometryReader, counts as failure.
    /// </summary>
    public abstract IGeometryReader CreateFont(string fontName, bool isReversed, bool isFlipped);

    public abstract bool IsSupported();

    protected CacheStore(Action<object> infoSink, Action<object> errorSink, bool strict = false)
    {
        // Null sinks are replaced with empty delegates, so later errorSink calls need no null
        // check.
        this.infoSink = infoSink ?? ((Action<object>)delegate
        {
        });
        this.errorSink = errorSink ?? ((Action<object>)delegate
        {
        });
        Strict = strict;
    }

    public void Dispose()
    {
        foreach (IGeometryReader value in Fonts.Values)
        {
            value?.Clear();
        }
        // The IsDisposed check keeps a second Dispose call from disposing the library twice.
        if (!fontLibrary.IsDisposed)
        {
            fontLibrary.Dispose();
        }
    }

    public void ProcessFiles(List<DrawingLoader.Sheet> sheets, Dictionary<string, EmbeddedFile> embeddedFiles, DrawingLoader.filetypes fileType, out string error)
    {
        error = string.Empty;
        // error is reassigned for each sheet, so after the loop it holds only the result from the
        // last sheet.
        foreach (DrawingLoader.Sheet sheet in sheets)
        {
            ProcessEntries(sheet.EnumerateEntities(), embeddedFiles, fileType, out error);
        }
    }

    /// <summary>
    /// Runs the same processing as the out overload and discards the error message.
    /// </summary>
    public void ProcessEntries(IEnumerable<TextLabel> labels, Dictionary<string, EmbeddedFile> embeddedFiles, DrawingLoader.filetypes fileType, bool suppressError)
    {
        string error;
        ProcessEntries(labels, embeddedFiles, fileType, out error);
    }

    /// <summary>
    /// Registers each file's font under four keys without reading any label. The first key is the
    /// tag as given. The other three are the tag's file-name stem plus one of three suffixes,
    /// paired with the flag combinations not flipped/flipped, reversed/not flipped and
    /// reversed/flipped.
    /// </summary>
    public void AddFontVariants(List<EmbeddedFile> files)
    {
        
        foreach (EmbeddedFile item in files)
        {
            TryRegisterFont(item.Tag, item.Name, false, false);
            string text = System.IO.Path.GetFileNameWithoutExtension(item.Tag) + StringResolver.Resolve(539548717);
            TryRegisterFont(text, item.Name, false, true);
            text = System.IO.Path.GetFileNameWithoutExtension(item.Tag) + StringResolver.Resolve(539548735);
            TryRegisterFont(text, item.Name, true, false);
            text = System.IO.Path.GetFileNameWithoutExtension(item.Tag) + StringResolver.Resolve(539548701);
            TryRegisterFont(text, item.Name, true, true);
        }
    }

    /// <summary>
    /// labels is enumerated twice, so it must yield the same labels both times. The first pass
    /// collects embedded bytes only for labels that are neither flipped nor reversed and have
    /// non-empty data. The second pass resolves each label's font.
    /// </summary>
    public void ProcessEntries(IEnumerable<TextLabel> labels, Dictionary<string, EmbeddedFile> embeddedFiles, DrawingLoader.filetypes fileType, out string error)
    {
        error = string.Empty;
        Dictionary<string, byte[]> dictionary = new Dictionary<string, byte[]>();
        foreach (TextLabel item in labels)
        {
            if (!item.IsFlipped)
            {
                if (!item.IsReversed && item.Tag != null && embeddedFiles.TryGetValue(item.Tag, out EmbeddedFile value) && value.Data != null && value.Data.Length != 0)
                {
                    dictionary[item.Tag] = value.Data;
                }
            }
        }
        foreach (TextLabel label in labels)
        {
            // The key is built from the label's tag before any PDF rewriting of that tag.
            string hashcode = BuildCacheKey(label);
            string text = label.Tag ?? string.Empty;
            if (fileType == DrawingLoader.filetypes.pdf)
            {
                // For PDF input, a tag that begins with a fixed 7-character prefix is looked up
                // without that prefix.
                text = ((text.Length >= 7 && text.Substring(0, 7) == StringResolver.Resolve(539545855)) ? text.Substring(7) : text);
            }
            // A tag with no embedded file goes straight to the fallback font, with no name-based
            // attempt.
            if (!embeddedFiles.TryGetValue(text, out EmbeddedFile embeddedFile))
            {
                UseFallbackFont(label);
                continue;
            }
            if (!TryLoadEmbeddedFont(hashcode, text, dictionary, embeddedFile, label, out string embeddedError, fileType))
            {
                // Keeps the first non-empty message seen across all labels, because later messages
                // are ignored once error is set.
                error = ((error == string.Empty) ? embeddedError : error);
                if (fileType == DrawingLoader.filetypes.pdf)
                {
                    // After this step, the tag and key used for the name-based attempt always
                    // carry the prefix, whether or not the original tag had it. The font name is
                    // reduced by SimplifyFontName.
                    label.Tag = StringResolver.Resolve(539545855) + text;
                    hashcode = BuildCacheKey(label);
                    text = SimplifyFontName(text);
                }
                if (!TryLoadSystemFont(hashcode, text, label, out string systemError, fileType))
                {
                    error = ((error == string.Empty) ? systemError : error);
                    UseFallbackFont(label);
                }
            }
        }
    }

    /// <summary>
    /// On a cache hit, the cached reader is reused only if it is non-null and reads this label.
    /// Fonts and Substituted are set only the first time a key succeeds.
    /// </summary>
    private bool TryLoadEmbeddedFont(string cacheKey, string fontTag, Dictionary<string, byte[]> embeddedData, EmbeddedFile file, TextLabel label, out string error, DrawingLoader.filetypes fileType)
    {
        error = string.Empty;
        if (LoadCache.TryGetValue(cacheKey, out IGeometryReader cached))
        {
            if (cached != null && cached.TryRead(label, label.KeepSpacing || Strict, out error))
            {
                if (!Fonts.ContainsKey(cacheKey))
                {
                    Fonts[cacheKey] = cached;
                    Substituted[cacheKey] = label.UseCharCodes;
                }
                return true;
            }
        }
        else
        {
            FontFlags flags = FontFlags.None;
            // For non-PDF input, flags are taken from the label only when a plain label with the
            // same tag supplied identical bytes in the first pass. For example, a lone reversed
            // label with tag T and no plain T label loads with no flags.
            if (embeddedData.TryGetValue(fontTag, out byte[] data) && CollectionHelpers.BytesEqual(file.Data, data))
            {
                if (label.IsReversed)
                {
                    flags |= FontFlags.Reversed;
                }
                if (label.IsFlipped)
                {
                    flags |= FontFlags.Flipped;
                }
            }
            // For PDF input, the label's own flags are used whenever the check above left flags
            // empty.
            if (fileType == DrawingLoader.filetypes.pdf && flags == FontFlags.None)
            {
                if (label.IsReversed)
                {
                    flags |= FontFlags.Reversed;
                }
                if (label.IsFlipped)
                {
                    flags |= FontFlags.Flipped;
                }
            }
            if (TryLoadFont(label, cacheKey, file.Data, flags, out error))
            {
                if (flags != FontFlags.None)
                {
                    ModifiedFonts.Add(cacheKey);
                }
                return true;
            }
            // A PDF key is not marked as failed, so the next label with that key tries again.
            if (fileType != DrawingLoader.filetypes.pdf)
            {
                LoadCache[cacheKey] = null;
            }
        }
        return false;
    }

    /// <summary>
    /// Mirrors TryLoadEmbeddedFont, but uses NameCache and CreateFont. UseCharCodes is cleared
    /// before a cached reader is tried.
    /// </summary>
    private bool TryLoadSystemFont(string cacheKey, string fontName, TextLabel label, out string error, DrawingLoader.filetypes fileType)
    {
        error = string.Empty;
        if (NameCache.TryGetValue(cacheKey, out IGeometryReader cached))
        {
            label.UseCharCodes = false;
            if (cached != null && cached.TryRead(label, label.KeepSpacing || Strict, out error))
            {
                if (!Fonts.ContainsKey(cacheKey))
                {
                    Fonts[cacheKey] = cached;
                    Substituted[cacheKey] = false;
                }
                return true;
            }
        }
        else
        {
            // On a miss, the font is created by name with the label's reversed and flipped flags.
            if (TryRegisterFont(label, cacheKey, fontName, label.IsReversed, label.IsFlipped))
            {
                return true;
            }
            if (fileType != DrawingLoader.filetypes.pdf)
            {
                NameCache[cacheKey] = null;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false when LoadFont returns null or the reader rejects the label. Reaching the catch
    /// blocks means something threw.
    /// </summary>
    private bool TryLoadFont(TextLabel label, string cacheKey, byte[] data, FontFlags flags, out string error)
    {
        error = string.Empty;
        try
        {
            IGeometryReader reader = LoadFont(data, flags);
            if (reader != null)
            {
                LoadCache[cacheKey] = reader;
                if (reader.TryRead(label, label.KeepSpacing || Strict, out error))
                {
                    Fonts[cacheKey] = reader;
                    Substituted[cacheKey] = label.UseCharCodes;
                    return true;
                }
            }
        }
        catch (FontException fontException)
        {
            errorSink(StringResolver.Resolve(539545841) + fontException.ToString());
        }
        catch (Exception ex)
        {
            // Any exception other than FontException sets error, is logged, and is rethrown to the
            // caller.
            error = ex.Message;
            errorSink(StringResolver.Resolve(539545841) + ex.ToString());
            throw;
        }
        return false;
    }

    private bool TryRegisterFont(TextLabel label, string cacheKey, string fontName, bool isReversed, bool isFlipped)
    {
        try
        {
            // UseCharCodes is cleared before reading, consistent with the false written to
            // Substituted below.
            label.UseCharCodes = false;
            if (CreateFont(fontName, isReversed, isFlipped) is IGeometryReader reader)
            {
                NameCache[cacheKey] = reader;
                if (reader.TryRead(label, label.KeepSpacing || Strict, out string _))
                {
                    Fonts[cacheKey] = reader;
                    Substituted[cacheKey] = false;
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            errorSink(StringResolver.Resolve(539545805) + ex.ToString());
            throw ex;
        }
        return false;
    }

    /// <summary>
    /// Unlike the label overload, this one never calls TryRead and writes no Substituted entry. It
    /// succeeds whenever CreateFont returns a reader.
    /// </summary>
    private bool TryRegisterFont(string cacheKey, string fontName, bool isReversed, bool isFlipped)
    {
        try
        {
            if (CreateFont(fontName, isReversed, isFlipped) is IGeometryReader reader)
            {
                NameCache[cacheKey] = reader;
                Fonts[cacheKey] = reader;
                return true;
            }
        }
        catch (Exception ex)
        {
            errorSink(StringResolver.Resolve(539545805) + ex.ToString());
            throw ex;
        }
        return false;
    }

    /// <summary>
    /// Switches the label to the fallback font name. It then strips control characters other than
    /// '\n' from the text. A fallback reader is created only for non-empty text with no non-null
    /// reader already cached under the fallback key.
    /// </summary>
    private void UseFallbackFont(TextLabel label)
    {
        label.Tag = StringResolver.Resolve(539549539);
        string hashcode = BuildCacheKey(label);
        // Walks backwards so that Remove never shifts characters not yet visited. For example,
        // "a\tb\n" becomes "ab\n".
        for (int i = label.Text.Length - 1; i > -1; i--)
        {
            if (char.IsControl(label.Text[i]) && !label.Text[i].Equals('\n'))
            {
                label.Text = label.Text.Remove(i, 1);
            }
        }
        if (label.Text.Length > 0 && (!NameCache.TryGetValue(hashcode, out IGeometryReader value) || value == null))
        {
            value = CreateFont(StringResolver.Resolve(539549539), label.IsReversed, label.IsFlipped);
            Fonts[hashcode] = value;
            NameCache[hashcode] = value;
            Substituted[hashcode] = false;
        }
    }

    /// <summary>
    /// Appends a separator and one marker for each of the flipped and reversed flags, giving four
    /// distinct keys per tag. A null tag concatenates as empty.
    /// </summary>
    public static string BuildCacheKey(TextLabel label)
    {
        return label.Tag + StringResolver.Resolve(539545643) + (label.IsFlipped ? StringResolver.Resolve(539619973) : StringResolver.Resolve(539619734)) + (label.IsReversed ? StringResolver.Resolve(539619973) : StringResolver.Resolve(539619734));
    }

    /// <summary>
    /// Cuts the name at the first occurrence of either of two markers, keeping the part before it.
    /// It then drops everything up to and including the character at a third marker's index.
    /// Finally it maps four specific names to replacements, two of which become the fallback font
    /// name.
    /// </summary>
    private string SimplifyFontName(string name)
    {
        int index = name.IndexOf(StringResolver.Resolve(539602908));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }
        index = name.IndexOf(StringResolver.Resolve(539580607));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }
        index = name.IndexOf(StringResolver.Resolve(539581453));
        if (index >= 0)
        {
            name = name.Substring(index + 1, name.Length - index - 1);
        }
        if (name == StringResolver.Resolve(539545635))
        {
            name = StringResolver.Resolve(539545675);
        }
        else if (name == StringResolver.Resolve(539545611))
        {
            name = StringResolver.Resolve(539547573);
        }
        else if (name == StringResolver.Resolve(539545721))
        {
            name = StringResolver.Resolve(539547554);
        }
        else if (name == StringResolver.Resolve(539545701) || name == StringResolver.Resolve(539545687))
        {
            name = StringResolver.Resolve(539549539);
        }
        return name;
    }
}
