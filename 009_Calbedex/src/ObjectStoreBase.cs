/*
 * Resolves a text reader for each drawing glyph and caches readers by a key built from label,
 * locked and hidden flags. It tries a reader built from the glyph's embedded file bytes, then one
 * built from a name, then an outlined-text fallback. Byte-based readers live in PrimaryStores and
 * name-based ones in SecondaryStores, where a null entry outside PDF records a failed attempt so
 * that key is not reloaded. Readers that succeed also go into LoadedStores, with ResolvedFlags
 * holding the glyph's UsesCodes at that time. Subclasses supply the actual reader construction;
 * DisposeStores resets loaded readers and releases the font library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpFont;

public abstract class ObjectStoreBase
{
    /// <summary>
    /// When true, the refresh argument passed to every TryReadText call is true whatever the
    /// glyph's IsClosed state.
    /// </summary>
    public bool ForceRefresh;
    private Action<object> updateFunction;
    private Action<object> updateStateFunction;

    public abstract IStreamReader LoadFromBytes(byte[] data, DecodeOptions options);
    public abstract IStreamReader CreateFromName(string name, bool isHidden, bool isLocked);
    public abstract bool SupportsCreateFromName();

    /// <summary>
    /// SharpFont library owned by this store; DisposeStores disposes it only if it is not already
    /// disposed.
    /// </summary>
    protected Library FontLibrary = new Library();
    /// <summary>
    /// Readers keyed by cache key that have read a glyph, plus every reader RegisterFiles created;
    /// DisposeStores resets each of them.
    /// </summary>
    public Dictionary<string, IStreamReader> LoadedStores = new Dictionary<string, IStreamReader>();
    /// <summary>
    /// Per key, the glyph's UsesCodes at load time for byte-based readers, and false for name-based
    /// and outlined ones.
    /// </summary>
    public Dictionary<string, bool> ResolvedFlags = new Dictionary<string, bool>();
    protected Dictionary<string, IStreamReader> PrimaryStores = new Dictionary<string, IStreamReader>();
    public Dictionary<string, IStreamReader> SecondaryStores = new Dictionary<string, IStreamReader>();
    public HashSet<string> FlaggedKeys = new HashSet<string>();

    protected ObjectStoreBase(Action<object> updateFunction, Action<object> updateStateFunction, bool forceRefresh = false)
    {
        // Null callbacks become no-op lambdas, so the load paths invoke them without checks.
        this.updateFunction = updateFunction ?? (_ => { });
        this.updateStateFunction = updateStateFunction ?? (_ => { });
        this.ForceRefresh = forceRefresh;
    }

    public void DisposeStores()
    {
        foreach (var d in LoadedStores.Values)
        {
            d?.Reset();
        }

        if (!FontLibrary.IsDisposed)
        {
            FontLibrary.Dispose();
        }
    }

    /// <summary>
    /// Runs ProcessItems over each sheet's entities with the same file map and format;
    /// exceptionMessage ends as the value from the last sheet.
    /// </summary>
    public void ProcessFolders(List<DrawingIo.DrawingSheet> sheets, Dictionary<string, EmbeddedFile> files, DrawingIo.FileFormat format, out string exceptionMessage)
    {
        exceptionMessage = string.Empty;
        foreach (var sheet in sheets)
        {
            ProcessItems(sheet.GetEntities(), files, format, out exceptionMessage);
        }
    }

    public void ProcessItemsFlag(IEnumerable<Glyph> dvList, Dictionary<string, EmbeddedFile> files, DrawingIo.FileFormat format, bool flag)
    {
        string exceptionMessage;
        ProcessItems(dvList, files, format, out exceptionMessage);
    }

    /// <summary>
    /// Preloads name-based readers for each embedded file, all built from FileName, under four
    /// keys: the Comment as given (not hidden, not locked), then its base name with three suffixes
    /// paired with locked only, hidden only, and both. An exception from CreateFromName is reported
    /// and propagates out.
    /// </summary>
    public void RegisterFiles(List<EmbeddedFile> files)
    {
        foreach (var file in files)
        {
            RegisterNamedFile(file.Comment, file.FileName, false, false);
            string key = Path.GetFileNameWithoutExtension(file.Comment) + StringTable.kjf(1874172929);
            RegisterNamedFile(key, file.FileName, false, true);
            key = Path.GetFileNameWithoutExtension(file.Comment) + StringTable.kjf(1874172947);
            RegisterNamedFile(key, file.FileName, true, false);
            key = Path.GetFileNameWithoutExtension(file.Comment) + StringTable.kjf(1874172977);
            RegisterNamedFile(key, file.FileName, true, true);
        }
    }

    /// <summary>
    /// Two passes over the glyphs. The first maps each label of an unlocked, visible glyph to its
    /// non-empty embedded data. The second resolves every glyph, locked ones included.
    /// exceptionMessage keeps the first non-empty message returned by either reader attempt.
    /// </summary>
    public void ProcessItems(IEnumerable<Glyph> dvList, Dictionary<string, EmbeddedFile> files, DrawingIo.FileFormat format, out string exceptionMessage)
    {
        exceptionMessage = string.Empty;
        var fileData = new Dictionary<string, byte[]>();

        foreach (var element in dvList)
        {
            if (element.IsLocked)
                continue;

            EmbeddedFile storedElement;
            if (!element.IsHidden && files.TryGetValue(element.Label, out storedElement) &&
                storedElement.Data != null && storedElement.Data.Length != 0)
            {
                fileData[element.Label] = storedElement.Data;
            }
        }

        foreach (var dv in dvList)
        {
            // The key is built before any PDF relabelling, so the byte-based lookup uses the
            // original label.
            var key = BuildCacheKey(dv);
            var fileKey = dv.Label ?? string.Empty;
            // In PDF a label starting with "_Text.:" is looked up without those seven characters,
            // e.g. "_Text.:Label1" is looked up as "Label1".
            if (format == DrawingIo.FileFormat.Pdf)
            {
                fileKey = fileKey.Length >= 7 && fileKey.Substring(0, 7) == "_Text.:"
                    ? fileKey.Substring(7)
                    : fileKey;
            }

            EmbeddedFile file;
            // Glyphs with no matching embedded file skip both reader attempts and go straight to
            // the outlined fallback.
            if (!files.TryGetValue(fileKey, out file))
            {
                InitializeOutLinedText(dv);
                continue;
            }

            string primaryMessage;
            if (CreateCacheText(key, fileKey, fileData, file, dv, out primaryMessage, format))
                continue;

            exceptionMessage = exceptionMessage == string.Empty ? primaryMessage : exceptionMessage;
            // For PDF the label is rewritten to carry the "_Text.:" prefix (unchanged if it
            // already had it), the key is rebuilt from it, and the file key is reduced to a plain
            // name before the name-based attempt.
            if (format == DrawingIo.FileFormat.Pdf)
            {
                dv.Label = "_Text.:" + fileKey;
                key = BuildCacheKey(dv);
                fileKey = NormalizeTextName(fileKey);
            }

            string secondaryMessage;
            if (!CreateSecondaryText(key, fileKey, dv, out secondaryMessage, format))
            {
                exceptionMessage = exceptionMessage == string.Empty ? secondaryMessage : exceptionMessage;
                InitializeOutLinedText(dv);
            }
        }
    }

    /// <summary>
    /// Byte-based attempt. A key already in PrimaryStores is only reused, never reloaded, so a null
    /// entry or a failed read returns false. A new key is loaded from file.Data. Outside PDF the
    /// decode options carry the glyph's hidden and locked flags only when the first pass stored the
    /// same bytes under this file key; for PDF both branches together always give the glyph's own
    /// flags.
    /// </summary>
    private bool CreateCacheText(string key, string fileKey, Dictionary<string, byte[]> fileData, EmbeddedFile file, Glyph dv, out string exceptionMessage, DrawingIo.FileFormat format)
    {
        exceptionMessage = string.Empty;
        IStreamReader element;
        if (PrimaryStores.TryGetValue(key, out element))
        {
            if (element != null && element.TryReadText(dv, dv.IsClosed || ForceRefresh, out exceptionMessage))
            {
                // LoadedStores and ResolvedFlags are set only on a key's first success, so a later
                // glyph with a different UsesCodes does not change the recorded flag.
                if (!LoadedStores.ContainsKey(key))
                {
                    LoadedStores[key] = element;
                    ResolvedFlags[key] = dv.UsesCodes;
                }
                return true;
            }
        }
        else
        {
            DecodeOptions options = default(DecodeOptions);
            byte[] storedData;
            if (fileData.TryGetValue(fileKey, out storedData) && file.Data.SequenceEqual(storedData))
            {
                if (dv.IsHidden)
                    options |= DecodeOptions.Hidden;
                if (dv.IsLocked)
                    options |= DecodeOptions.Locked;
            }

            if (format == DrawingIo.FileFormat.Pdf && options == default(DecodeOptions))
            {
                if (dv.IsHidden)
                    options |= DecodeOptions.Hidden;
                if (dv.IsLocked)
                    options |= DecodeOptions.Locked;
            }

            if (LoadFromData(dv, key, file.Data, options, out exceptionMessage))
            {
                if (options != default(DecodeOptions))
                {
                    FlaggedKeys.Add(key);
                }
                return true;
            }

            // Outside PDF a null entry replaces whatever LoadFromData stored, so later glyphs with
            // this key fail without reloading. Under PDF a reader that failed to read stays and is
            // reused, and a key with no reader is tried again.
            if (format != DrawingIo.FileFormat.Pdf)
            {
                PrimaryStores[key] = null;
            }
        }

        return false;
    }

    /// <summary>
    /// Name-based attempt with the same reuse-or-create pattern over SecondaryStores. UsesCodes is
    /// cleared on the glyph before a cached reader reads, and CreateNamedText clears it too, so
    /// name-based reads run with it false and ResolvedFlags records false.
    /// </summary>
    private bool CreateSecondaryText(string key, string fileKey, Glyph dv, out string exceptionMessage, DrawingIo.FileFormat format)
    {
        exceptionMessage = string.Empty;
        IStreamReader element;
        if (SecondaryStores.TryGetValue(key, out element))
        {
            dv.UsesCodes = false;
            if (element != null && element.TryReadText(dv, dv.IsClosed || ForceRefresh, out exceptionMessage))
            {
                if (!LoadedStores.ContainsKey(key))
                {
                    LoadedStores[key] = element;
                    ResolvedFlags[key] = false;
                }
                return true;
            }
        }
        else
        {
            if (CreateNamedText(dv, key, fileKey, dv.IsHidden, dv.IsLocked))
            {
                return true;
            }

            if (format != DrawingIo.FileFormat.Pdf)
            {
                SecondaryStores[key] = null;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a reader from raw bytes and stores it in PrimaryStores as soon as it exists, even if
    /// the read then fails. A FontLoadException is reported and becomes a false result with an
    /// empty message. Any other exception sets the message, is reported and rethrown, which ends
    /// the whole ProcessItems call.
    /// </summary>
    private bool LoadFromData(Glyph dataElement, string key, byte[] data, DecodeOptions options, out string exceptionMessage)
    {
        exceptionMessage = string.Empty;
        try
        {
            IStreamReader reader = LoadFromBytes(data, options);
            if (reader != null)
            {
                PrimaryStores[key] = reader;
                if (reader.TryReadText(dataElement, dataElement.IsClosed || ForceRefresh, out exceptionMessage))
                {
                    LoadedStores[key] = reader;
                    ResolvedFlags[key] = dataElement.UsesCodes;
                    return true;
                }
            }
        }
        catch (FontLoadException ex)
        {
            updateStateFunction(StringTable.kjf(1874170849) + ex.ToString());
        }
        catch (Exception ex)
        {
            exceptionMessage = ex.Message;
            updateStateFunction(StringTable.kjf(1874170849) + ex.ToString());
            throw;
        }
        return false;
    }

    /// <summary>
    /// Builds a reader from the name and keeps it in SecondaryStores even if reading fails. The
    /// read's message is discarded, and any exception is reported, then rethrown.
    /// </summary>
    private bool CreateNamedText(Glyph dataElement, string key, string name, bool isHidden, bool isLocked)
    {
        try
        {
            dataElement.UsesCodes = false;
            IStreamReader reader = CreateFromName(name, isHidden, isLocked);
            if (reader != null)
            {
                SecondaryStores[key] = reader;
                string message;
                if (reader.TryReadText(dataElement, dataElement.IsClosed || ForceRefresh, out message))
                {
                    LoadedStores[key] = reader;
                    ResolvedFlags[key] = false;
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            updateStateFunction(StringTable.kjf(1874170813) + e.ToString());
            throw e;
        }

        return false;
    }

    /// <summary>
    /// Registers a name-based reader without reading any glyph, putting it in both SecondaryStores
    /// and LoadedStores but not ResolvedFlags. A null reader leaves both maps unchanged.
    /// </summary>
    private bool RegisterNamedFile(string key, string name, bool isHidden, bool isLocked)
    {
        try
        {
            IStreamReader reader = CreateFromName(name, isHidden, isLocked);
            if (reader != null)
            {
                SecondaryStores[key] = reader;
                LoadedStores[key] = reader;
                return true;
            }
        }
        catch (Exception e)
        {
            updateStateFunction(StringTable.kjf(1874170813) + e.ToString());
            throw e;
        }

        return false;
    }

    /// <summary>
    /// Fallback for glyphs no reader handled. It relabels the glyph to the outlined-text name,
    /// strips control characters other than '\n' from its text, and makes sure a name-based reader
    /// exists for the new key. Because the label is fixed, at most four such keys exist, one per
    /// locked and hidden combination.
    /// </summary>
    private void InitializeOutLinedText(Glyph element)
    {
        element.Label = "0_TextOutLined";
        string key = BuildCacheKey(element);
        // Walking backwards keeps the indices still to be visited valid after each Remove; e.g.
        // "a\tb\n" becomes "ab\n".
        for (int i = element.Text.Length - 1; i > -1; i--)
        {
            if (Char.IsControl(element.Text[i]))
            {
                char c;

                c = element.Text[i];
                if (c != '\n')
                {
                    element.Text = element.Text.Remove(i, 1);
                }
            }
        }
        // Text made only of removed control characters ends here with no reader lookup; a lone
        // "\n" survives and continues.
        if (element.Text.Length <= 0) return;
        IStreamReader dElement;
        // Unlike the other paths, the result of CreateFromName is kept in SecondaryStores even if it is null.
        if (!SecondaryStores.TryGetValue(key, out dElement) || dElement == null)
        {
            dElement = CreateFromName("0_TextOutLined", element.IsHidden, element.IsLocked);
            if (dElement != null) LoadedStores[key] = dElement;
            SecondaryStores[key] = dElement;
            ResolvedFlags[key] = false;
        }
    }

    /// <summary>
    /// The key is the label, a fixed separator, then "1" or "0" for locked and "1" or "0" for
    /// hidden; a locked, visible glyph labelled L gives L, the separator, then "10".
    /// </summary>
    public static string BuildCacheKey(Glyph e)
    {
        return e.Label + StringTable.kjf(1874170715) + (e.IsLocked ? "1" : "0") + (e.IsHidden ? "1" : "0");
    }

    /// <summary>
    /// Cuts the name at the first match of two markers in turn, then keeps only what follows the
    /// first match of a third (dropping one character from its start). Each step works on the
    /// previous result. A few exact names then map to replacements, two of them to the
    /// outlined-text name; any other name passes through unchanged.
    /// </summary>
    private string NormalizeTextName(string name)
    {
        int index = name.IndexOf(StringTable.kjf(1874104204));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        index = name.IndexOf(StringTable.kjf(1874085065));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        index = name.IndexOf(StringTable.kjf(1874185963));
        if (index >= 0)
        {
            name = name.Substring(index + 1, name.Length - index - 1);
        }

        if (name == StringTable.kjf(1874170707))
        {
            name = StringTable.kjf(1874170683);
        }
        else if (name == StringTable.kjf(1874170747))
        {
            name = StringTable.kjf(1874170661);
        }
        else if (name == StringTable.kjf(1874170729))
        {
            name = StringTable.kjf(1874170578);
        }
        else if (name == StringTable.kjf(1874170645) || name == StringTable.kjf(1874170631))
        {
            name = "0_TextOutLined";
        }

        return name;
    }
}
