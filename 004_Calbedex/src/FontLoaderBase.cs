/*
 * Loads fonts for text elements and caches them by a key built from font name and style. For each
 * element it picks a font loaded from embedded bytes, then one loaded from a file, then a fixed
 * fallback font. ProcessItemsWithErrors drives the flow: it first records which font names have
 * plain asset bytes, then tries TryUsePrimary, TryUseSecondary and RegisterFallback in turn for
 * each element. primaryFonts and secondaryFonts remember load results per key, including null for
 * keys that failed outside PDF export, while loadedFonts and loadedFlags hold the maps actually
 * chosen and whether each came from embedded data. DisposeFonts clears the chosen maps and
 * disposes the shared library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public abstract class FontLoaderBase
{
    /// <summary>
    /// The shared font library instance, disposed at most once by DisposeFonts.
    /// </summary>
    protected SharpFont.Library fontLibrary = new();

    /// <summary>
    /// Holds the font map chosen for each key, filled by whichever loading path succeeds. It can
    /// hold null for the fallback font when its file load returns null.
    /// </summary>
    public Dictionary<string, ICharacterMap?> loadedFonts = new();
    /// <summary>
    /// Runs parallel to loadedFonts: true only when the key's map came from embedded bytes and the
    /// element was marked embedded, while file and fallback loads record false.
    /// </summary>
    public Dictionary<string, bool> loadedFlags =
        new Dictionary<string, bool>();

    /// <summary>
    /// Maps loaded from asset bytes, per key. A null value marks a key whose byte load failed
    /// outside PDF export, so that key is not retried.
    /// </summary>
    protected Dictionary<string, ICharacterMap?> primaryFonts =
        new Dictionary<string, ICharacterMap?>();

    /// <summary>
    /// Maps loaded from files, per key. A null value marks a failed non-PDF load or a fallback load
    /// that returned null.
    /// </summary>
    public Dictionary<string, ICharacterMap?> secondaryFonts =
        new Dictionary<string, ICharacterMap?>();

    /// <summary>
    /// Keys whose byte-loaded font was created with a requested bold or italic style rather than
    /// the data's own style.
    /// </summary>
    public HashSet<string> fallbackNames = new HashSet<string>();

    public bool UseFallback = false;

    private Action<object> infoCallback;
    private Action<object> errorCallback;

    public abstract ICharacterMap? LoadFontFromBytes(byte[] asset_data,
       FontStyles options2create);
    public abstract ICharacterMap? LoadFontFromFile(string asset_path,
       bool bold,
       bool italic);
    public abstract bool CanLoadFonts();

    protected FontLoaderBase(Action<object> info,
        Action<object> error,
        bool useFallback = false)
    {
        // Null callbacks become no-op delegates, so the error paths can call them without
        // checking.
        infoCallback = info ??
                       (_ =>
                       {
                       });
        errorCallback = error ??
                        (_ =>
                        {
                        });
        UseFallback = useFallback;
    }

    public void DisposeFonts()
    {
        foreach (var font in loadedFonts.Values)
        {
            // Entries may be null when the fallback load returned null; those are skipped.
            font?.Clear();
        }

        // The IsDisposed check lets DisposeFonts run a second time without disposing the library
        // again.
        if (!fontLibrary.IsDisposed)
        {
            fontLibrary.Dispose();
        }
    }

    /// <summary>
    /// Runs ProcessItemsWithErrors over every group's text elements and keeps only the first
    /// non-empty error across all groups.
    /// </summary>
    public void ProcessGroups(List<ShapeLoader.ShapeItem> pg, Dictionary<string, ImageElement> assets,
        ShapeLoader.ExportSchema schema, out string error_message)
    {
        error_message = string.Empty;
        foreach (var pg2 in pg)
        {
            ProcessItemsWithErrors(pg2.GetTextElements(), assets, schema, out var group_error);
            error_message = error_message == string.Empty ? group_error : error_message;
        }
    }
    /// <summary>
    /// Does the same processing as ProcessItemsWithErrors but discards the error text.
    /// </summary>
    public void ProcessItems(IEnumerable<TextElement> pg, Dictionary<string, ImageElement> assets,
        ShapeLoader.ExportSchema schema, bool forceBase64)
    {
        ProcessItemsWithErrors(pg, assets, schema, out _);
    }

    /// <summary>
    /// Registers each legacy asset file under four keys, one per style, without mapping any text.
    /// The file name itself loads regular, and the name stem with the suffix +_, +d_ or +bd_ loads
    /// italic, bold or bold italic; for example Sample.ttf also gets Sample+_ as its italic key.
    /// </summary>
    public void RegisterVariants(List<ImageElement> legacy_assets)
    {
        foreach (var legacy_asset in legacy_assets)
        {
            TryRegisterFromFile(legacy_asset.FileName,
                legacy_asset.FilePath, false, false);
            string filename =
                $"{Path.GetFileNameWithoutExtension(legacy_asset.FileName)}+_";
            TryRegisterFromFile(filename, legacy_asset.FilePath, false, true);
            filename =
                $"{Path.GetFileNameWithoutExtension(legacy_asset.FileName)}+d_";
            TryRegisterFromFile(filename, legacy_asset.FilePath, true, false);
            filename =
                $"{Path.GetFileNameWithoutExtension(legacy_asset.FileName)}+bd_";
            TryRegisterFromFile(filename, legacy_asset.FilePath, true, true);
        }
    }

    public void ProcessItemsWithErrors(IEnumerable<TextElement> pg, Dictionary<string, ImageElement> assets,
        ShapeLoader.ExportSchema schema, out string error_message)
    {
        error_message = string.Empty;
        // In the first pass, plain elements (neither bold nor italic) whose font name has
        // non-empty asset data store that data by font name. TryUsePrimary uses it to tell when a
        // styled element reuses the plain font's bytes.
        var prior_pages = new Dictionary<string, byte[]>();
        foreach (var page_to_check in pg)
        {
            if (page_to_check.IsItalic)
            {
                continue;
            }

            if (!page_to_check.IsBold && assets.TryGetValue(page_to_check.FontName, out var baseAssetReal) && baseAssetReal.Data != null && baseAssetReal.Data.Length > 0)
            {
                prior_pages[page_to_check.FontName] = baseAssetReal.Data;
            }
        }

        foreach (var page_to_check in pg)
        {
            var asset_id = BuildKey(page_to_check);

            var asset_name_with_extension = page_to_check.FontName ?? string.Empty;

            if (schema == ShapeLoader.ExportSchema.pdf)
            {
                // In PDF export a name may carry the seven-character base64> prefix, which is
                // removed before the asset lookup; for example base64>Sample.ttf looks up
                // Sample.ttf, while the key built above still uses the prefixed name.
                asset_name_with_extension = asset_name_with_extension.Length >= 7 && asset_name_with_extension.Substring(0, 7) == "base64>"
                    ? asset_name_with_extension.Substring(7)
                    : asset_name_with_extension;
            }

            // A name with no matching asset goes straight to the fallback font.
            if (!assets.TryGetValue(asset_name_with_extension, out var asset))
            {
                RegisterFallback(page_to_check);
            }
            else if (!TryUsePrimary(asset_id, asset_name_with_extension, prior_pages, asset, page_to_check, out var message, schema))
            {
                // Only the first failure message is kept, and later ones are dropped.
                error_message = error_message == string.Empty ? message : error_message;

                // For PDF the element is renamed with the prefix, so the secondary attempt gets
                // its own key, separate from the failed primary key. The name is also normalized,
                // because it is passed on as the file path to load.
                if (schema == ShapeLoader.ExportSchema.pdf)
                {
                    page_to_check.FontName = "base64>" + asset_name_with_extension;
                    asset_id = BuildKey(page_to_check);
                    asset_name_with_extension = NormalizeName(asset_name_with_extension);
                }

                if (!TryUseSecondary(asset_id, asset_name_with_extension, page_to_check, out var error, schema))
                {
                    error_message = error_message == string.Empty ? error : error_message;
                    RegisterFallback(page_to_check);
                }
            }
        }
    }

    private bool TryUsePrimary(string asset_id, string asset_name_with_extension, Dictionary<string, byte[]> prior_pages, ImageElement baseAsset, TextElement page_to_check, out string message, ShapeLoader.ExportSchema schema)
    {
        message = string.Empty;
        // A cached entry is reused without reloading. A null entry, or a map that can't render the
        // text, fails at once; on success the loadedFonts entry already recorded for the key is
        // kept.
        if (primaryFonts.TryGetValue(asset_id, out var asset_in_book))
        {
            if (asset_in_book != null)
            {
                if (asset_in_book.TryMapText(page_to_check, page_to_check.ForceFallback || UseFallback
                 , out message))
                {
                    if (!loadedFonts.ContainsKey(asset_id))
                    {
                        loadedFonts[asset_id] = asset_in_book;
                        loadedFlags[asset_id] = page_to_check.IsEmbedded;
                    }

                    return true;
                }
            }
        }
        else
        {
            // The style to request when loading is taken from the element only if the plain
            // element of the same name uses byte-identical data, meaning one font file serves
            // several styles. For example, a bold element whose bytes match the plain one loads
            // with Bold requested.
            FontStyles wanted = default;
            if (prior_pages.TryGetValue(asset_name_with_extension, out var existingData))
            {
                if (baseAsset.Data.SequenceEqual(existingData))
                {
                    if (page_to_check.IsBold)
                    {
                        wanted |= FontStyles.Bold;
                    }
                    if (page_to_check.IsItalic)
                    {
                        wanted |= FontStyles.Italic;
                    }
                }
            }
            // In PDF export the element's own style is requested whenever the byte comparison
            // above left nothing set.
            if (schema == ShapeLoader.ExportSchema.pdf && wanted == default)
            {
                if (page_to_check.IsBold)
                {
                    wanted |= FontStyles.Bold;
                }
                if (page_to_check.IsItalic)
                {
                    wanted |= FontStyles.Italic;
                }
            }

            if (TryRegisterFromBytes(page_to_check, asset_id,
                baseAsset.Data, wanted, out message))
            {
                // A requested style marks the key as built from another style's data.
                if (wanted != default)
                {
                    this.fallbackNames.Add(asset_id);
                }
                return true;
            }
            else if (schema != ShapeLoader.ExportSchema.pdf)
            {
                primaryFonts[asset_id] = null;
            }
        }

        return false;
    }

    private bool TryUseSecondary(string asset_id, string asset_name, TextElement page, out string message, ShapeLoader.ExportSchema schema)
    {
        message = string.Empty;
        if (secondaryFonts.TryGetValue(asset_id, out var existing_asset))
        {
            // Any element served by a cached file font is marked as not embedded, even when the
            // map then fails.
            page.IsEmbedded = false;
            if (existing_asset != null)
            {
                if (existing_asset.TryMapText(page, page.ForceFallback || UseFallback, out message))
                {
                    if (!loadedFonts.ContainsKey(asset_id))
                    {
                        loadedFonts[asset_id] = existing_asset;
                        loadedFlags[asset_id] = false;
                    }

                    return true;
                }
            }
        }
        else
        {
            // The mapping message from a fresh file load is not passed back, so this path leaves
            // message empty; outside PDF a failure is cached as null, as on the primary path.
            if (TryRegisterFromFile(page, asset_id, asset_name, page.IsBold, page.IsItalic))
            {
                return true;
            }
            else if (schema != ShapeLoader.ExportSchema.pdf)
            {
                secondaryFonts[asset_id] = null;
            }
        }

        return false;
    }

    /// <summary>
    /// Loads a map from bytes and caches it in primaryFonts before trying it on the text. The map
    /// is recorded as chosen only if the text maps.
    /// </summary>
    private bool TryRegisterFromBytes(TextElement page, string asset_id,
        byte[] asBytes, FontStyles wants, out string message)
    {
        message = string.Empty;
        try
        {
            var asset = this.LoadFontFromBytes(
                asBytes, wants);
            if (asset != null)
            {
                primaryFonts[asset_id] = asset;
                if (asset.TryMapText(page, page.ForceFallback || UseFallback, out message))
                {
                    loadedFonts[asset_id] = asset;
                    loadedFlags[asset_id] = page.IsEmbedded;
                    return true;
                }
            }
        }
        catch (FontLoadException ex)
        {
            errorCallback(@"[ AssetBooks.V2.Modelback] Exception created Base64 asset for index " + ex.ToString());
        }
        catch (Exception e)
        {
            message = e.Message;

            errorCallback(@"[ AssetBooks.V2.Modelback] Exception created Base64 asset for index " + e.ToString());
            throw;
        }

        return false;
    }

    /// <summary>
    /// Loads a file font for an element, which is marked not embedded before loading. The map is
    /// cached in secondaryFonts whether or not the text maps, and any exception is logged and
    /// rethrown.
    /// </summary>
    private bool TryRegisterFromFile(TextElement page, string asset_id, string asset_path, bool bold, bool italic)
    {
        try
        {
            page.IsEmbedded = false;
            var asset = this.LoadFontFromFile(asset_path, bold, italic);
            if (asset != null)
            {
                secondaryFonts[asset_id] = asset;
                if (asset.TryMapText(page, page.ForceFallback || UseFallback, out _))
                {
                    loadedFonts[asset_id] = asset;
                    loadedFlags[asset_id] = false;
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            errorCallback(("[ AssetBooks.V2.Modelback] Exception Trace : ")
                          + e.ToString());
            throw;
        }

        return false;
    }

    /// <summary>
    /// Used by RegisterVariants: stores a loaded map in both secondaryFonts and loadedFonts without
    /// checking any text, and a null load leaves both untouched.
    /// </summary>
    private bool TryRegisterFromFile(string asset_id, string asset_path, bool bold, bool italic)
    {
        try
        {
            var asset = this.LoadFontFromFile(
                asset_path, bold, italic);
            if (asset != null)
            {
                secondaryFonts[asset_id] = asset;
                loadedFonts[asset_id] = asset;

                return true;
            }
        }
        catch (Exception e)
        {
            errorCallback(("[ AssetBooks.V2.Modelback] Exception Trace : ")
                          + e.ToString());
            throw;
        }

        return false;
    }

    private void RegisterFallback(TextElement p)
    {
        // Switches the element to the fixed fallback font name, the same name passed below as the
        // file to load.
        p.FontName = StringTable.Get(-1170423141);
        var asset_id = BuildKey(p);
        // Removes control characters except newline, scanning from the end so that a removal
        // doesn't shift characters not yet visited; for example "a\tb\n" becomes "ab\n".
        for (var i = p.Text.Length - 1; i > -1; i--)
        {
            if (char.IsControl(p.Text[i]))
            {
                var ch3 = p.Text[i];
                if (!ch3.Equals('\n'))
                {
                    p.Text = p.Text.Remove(i, 1);
                }
            }
        }

        // Text that is empty after stripping needs no font, so nothing is loaded.
        if (p.Text.Length <= 0)
        {
            return;
        }

        // The fallback file is loaded once per key, but a missing or null cache entry triggers
        // another load. The result, even null, is stored in all three maps.
        if (!secondaryFonts.TryGetValue(asset_id, out var final_asset) ||
            final_asset == null)
        {
            final_asset = LoadFontFromFile(StringTable.Get(-1170423141), p.IsBold, p.IsItalic);
            loadedFonts[asset_id] = final_asset;
            secondaryFonts[asset_id] = final_asset;
            loadedFlags[asset_id] = false;
        }
    }

    /// <summary>
    /// The key is the font name, a separator, one of two markers for italic and one for bold, in
    /// that order. Elements with the same name and flags therefore share cache entries.
    /// </summary>
    public static string BuildKey(TextElement key)
    {
        var return_val = key.FontName
                         + StringTable.Get(-1170418261)
                         + (key.IsItalic ? StringTable.Get(-1170405523) : StringTable.Get(-1170405531))
                         + (key.IsBold ? StringTable.Get(-1170405523) : StringTable.Get(-1170405531));

        return return_val;
    }

    /// <summary>
    /// Trims a font name by cutting it at the first of two markers and keeping what follows a
    /// third. It then replaces a few whole names with mapped ones, two of which map to the fallback
    /// font name.
    /// </summary>
    private string NormalizeName(string name)
    {
        var index = name.IndexOf(StringTable.Get(-1170355844));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        index = name.IndexOf(StringTable.Get(-1170406855));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        index = name.IndexOf(StringTable.Get(-1170438117));
        if (index >= 0)
        {
            // Keeps only the characters after the matched position.
            name = name.Substring(index + 1, name.Length - index - 1);
        }

        if (name == StringTable.Get(-1170418269))
        {
            name = StringTable.Get(-1170418229);
        }
        else if (name == StringTable.Get(-1170418293))
        {
            name = StringTable.Get(-1170418219);
        }
        else if (name == StringTable.Get(-1170418279))
        {
            name = StringTable.Get(-1170418654);
        }
        else if (name == StringTable.Get(-1170418203))
        {
            name = StringTable.Get(-1170423141);
        }
        else if (name == StringTable.Get(-1170418185))
        {
            name = StringTable.Get(-1170423141);
        }

        return name;
    }
}
