/// <summary>
/// Runs an external conversion tool on files and provides a few Revit add-in helpers. CadConverter
/// builds a command line from resolved string fragments, the wrapped input path and a new temporary
/// output path. It starts the tool through the ProcessRunner base with a timeout and a memory
/// limit. It then either reads the output as a byte array or hands the output location to a
/// TempDirectoryReader. DocumentLoader reads XML or text from a plain file, or from the first entry
/// of a zip archive when the extension says so. ElementSelector turns a JSON message into a
/// selection in the active Revit document; the remaining classes hold settings, access checks, a
/// linked-list node and a fixed display name.
/// </summary>
internal sealed class CadConverter : ProcessRunner
{
    /// <summary>
    /// Executable name passed to every CreateStartInfo and RunProcess call in this class, so all
    /// conversions launch the same tool.
    /// </summary>
    private static string toolName = StringResolver.Resolve(539552329);
    /// <summary>
    /// Shortcut for ConvertFileToBytes with runQuietly set to true and the fixed limits 1200 and
    /// 2e+10 as timeout and maxMem.
    /// </summary>
    public static byte[] ConvertToPdfBytes(string file)
    {
        return ConvertFileToBytes(file, true, 1200, 2e+10);
    } // Method ends
    /// <summary>
    /// Same fixed limits as ConvertToPdfBytes, but with runQuietly false, which selects the other
    /// command prefix.
    /// </summary>
    public static byte[] ConvertToBytes(string file)
    {
        return ConvertFileToBytes(file, false, 1200, 2e+10);
    } // Method ends
    /// <summary>
    /// Runs the tool on one file and returns the whole output file as bytes. runQuietly only
    /// changes the leading fragment of the argument string; the input path, the separator fragment
    /// and the output path follow in the same order either way.
    /// </summary>
    public static byte[] ConvertFileToBytes(string file, bool runQuietly, int timeout, double maxMem)
    {
        System.Diagnostics.ProcessStartInfo psi = default;
        // The wrapped form replaces the parameter, so only the wrapped path reaches the command
        // line.
        file = WrapWithSeparators(file);
        // Created before the try block so the finally block can remove its directory on every
        // path, including a failure while building the start info.
        string outFilePath = CreateTempFilePath();
        try
        {
            if (runQuietly)
            {
                psi = CreateStartInfo(StringResolver.Resolve(539552181) + file + StringResolver.Resolve(539593378) + outFilePath, toolName, StringResolver.Resolve(539552160));
            }
            else
            {
                psi = CreateStartInfo(StringResolver.Resolve(539552149) + file + StringResolver.Resolve(539593378) + outFilePath, toolName, StringResolver.Resolve(539552160));
            } // End If
            // Any failure of the tool is rethrown as a new exception with a fixed message, and the
            // original is kept as InnerException for diagnosis.
            try
            {
                RunProcess(psi, timeout, maxMem, toolName);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(StringResolver.Resolve(539552128), ex);
            } // End Try
            // Reaching this line means RunProcess returned without throwing; the file is still
            // read, and ReadAllBytes throws if the tool produced no output file.
            byte[] array = System.IO.File.ReadAllBytes(outFilePath);
            // An empty output file counts as a failed conversion, so callers never receive a
            // zero-length array.
            if (array.Length == 0)
                throw new System.Exception(StringResolver.Resolve(539552226));
            return array;
        }
        finally
        {
            // Runs after success and after failure alike; any exception from the delete is
            // swallowed, so cleanup never replaces the returned array or the exception already in
            // flight.
            try
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outFilePath));
            }
            catch
            {
            }
        } // End Try
    } // Method ends
    /// <summary>
    /// Passes two inputs to the tool, in the order file1, output path, file2, then the transform
    /// and matchpaper flags written as 1 or 0. On success the output location is left in place and
    /// returned as a TempDirectoryReader decoding UTF-8; on failure its directory is removed and
    /// the exception rethrown.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ConvertFilesToResult(string file1, string file2, bool transform, bool matchpaper, int timeout, double maxMem)
    {
        file1 = WrapWithSeparators(file1);
        file2 = WrapWithSeparators(file2);
        string outFilePath = CreateTempFilePath();
        // The same separator fragment sits between every argument, so the tool receives them
        // positionally; for example, transform true and matchpaper false end the string with 1,
        // separator, 0.
        System.Diagnostics.ProcessStartInfo psi = CreateStartInfo(StringResolver.Resolve(539552063) + file1 + StringResolver.Resolve(539593378) + outFilePath + StringResolver.Resolve(539593378) + file2 + StringResolver.Resolve(539593378) + (transform ? 1 : 0) + StringResolver.Resolve(539593378) + (matchpaper ? 1 : 0), toolName, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(psi, timeout, maxMem, toolName);
        }
        catch (System.Exception ex2)
        {
            // Cleanup happens only on the failure path, because on success the returned reader
            // still needs the output.
            try
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outFilePath));
            }
            catch
            {
            }
            throw ex2;
        } // End Try
        return new ProcessRunner.TempDirectoryReader(outFilePath, System.Text.Encoding.UTF8);
    } // Method ends
    /// <summary>
    /// Single-file variant with the same success and failure handling as ConvertFilesToResult;
    /// verbose is appended after the output path as 1 or 0.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ConvertWithLayoutOption(string file, bool verbose, int timeout, double maxMem)
    {
        file = WrapWithSeparators(file);
        string outFilePath = CreateTempFilePath();
        System.Diagnostics.ProcessStartInfo psi = CreateStartInfo(StringResolver.Resolve(539552046) + file + StringResolver.Resolve(539593378) + outFilePath + StringResolver.Resolve(539593378) + (verbose ? 1 : 0), toolName, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(psi, timeout, maxMem, toolName);
        }
        catch (System.Exception ex)
        {
            try
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outFilePath));
            }
            catch
            {
            }
            throw ex;
        } // End Try
        return new ProcessRunner.TempDirectoryReader(outFilePath, System.Text.Encoding.UTF8);
    } // Method ends
    /// <summary>
    /// Arguments after the leading fragment are the file, the output path, three 1-or-0 flags, then
    /// deckMaxGap. The gap is written with the invariant culture, so 0.5 becomes "0.5" even where
    /// the current culture uses a decimal comma.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ConvertWithFullOptions(string file, bool findSpaces, bool findText, bool findDecks, double deckMaxGap, int deckMinSize, double maxRotation)
    {
        file = WrapWithSeparators(file);
        string outFilePath = CreateTempFilePath();
        System.Diagnostics.ProcessStartInfo psi = CreateStartInfo(StringResolver.Resolve(539552034) + file + StringResolver.Resolve(539593378) + outFilePath + StringResolver.Resolve(539593378) + (findSpaces ? 1 : 0) + StringResolver.Resolve(539593378) + (findText ? 1 : 0) + StringResolver.Resolve(539593378) + (findDecks ? 1 : 0) + StringResolver.Resolve(539593378) + deckMaxGap.ToString(System.Globalization.CultureInfo.InvariantCulture), toolName, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(psi, deckMinSize, maxRotation, toolName);
        }
        catch (System.Exception ex)
        {
            try
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outFilePath));
            }
            catch
            {
            }
            throw ex;
        } // End Try
        return new ProcessRunner.TempDirectoryReader(outFilePath, System.Text.Encoding.UTF8);
    } // Method ends
    /// <summary>
    /// Builds exactly the same argument list as ConvertWithFullOptions; only the leading command
    /// fragment differs.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ConvertWithColorOption(string file, bool findSpaces, bool findText, bool findDecks, double deckMaxGap, int deckMinSize, double maxRotation)
    {
        file = WrapWithSeparators(file);
        string outFilePath = CreateTempFilePath();
        System.Diagnostics.ProcessStartInfo psi = CreateStartInfo(StringResolver.Resolve(539552020) + file + StringResolver.Resolve(539593378) + outFilePath + StringResolver.Resolve(539593378) + (findSpaces ? 1 : 0) + StringResolver.Resolve(539593378) + (findText ? 1 : 0) + StringResolver.Resolve(539593378) + (findDecks ? 1 : 0) + StringResolver.Resolve(539593378) + deckMaxGap.ToString(System.Globalization.CultureInfo.InvariantCulture), toolName, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(psi, deckMinSize, maxRotation, toolName);
        }
        catch (System.Exception ex)
        {
            try
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outFilePath));
            }
            catch
            {
            }
            throw ex;
        } // End Try
        return new ProcessRunner.TempDirectoryReader(outFilePath, System.Text.Encoding.UTF8);
    } // Method ends
    /// <summary>
    /// Same argument shape as ConvertWithFullOptions, but a fourth 1-or-0 flag for findFloors
    /// replaces the gap value, so no culture-dependent number is written.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ConvertWithPageOption(string file, bool findSpaces, bool findText, bool findDecks, bool findFloors, int deckMinSize, double maxRotation)
    {
        file = WrapWithSeparators(file);
        string outFilePath = CreateTempFilePath();
        System.Diagnostics.ProcessStartInfo psi = CreateStartInfo(StringResolver.Resolve(539552006) + file + StringResolver.Resolve(539593378) + outFilePath + StringResolver.Resolve(539593378) + (findSpaces ? 1 : 0) + StringResolver.Resolve(539593378) + (findText ? 1 : 0) + StringResolver.Resolve(539593378) + (findDecks ? 1 : 0) + StringResolver.Resolve(539593378) + (findFloors ? 1 : 0), toolName, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(psi, deckMinSize, maxRotation, toolName);
        }
        catch (System.Exception ex)
        {
            try
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outFilePath));
            }
            catch
            {
            }
            throw ex;
        } // End Try
        return new ProcessRunner.TempDirectoryReader(outFilePath, System.Text.Encoding.UTF8);
    } // Method ends
    /// <summary>
    /// Only the input and output paths follow the leading fragment. As in the other
    /// reader-returning methods, the output survives success and its directory is removed on
    /// failure.
    /// </summary>
    public static ProcessRunner.TempDirectoryReader ConvertWithScale(string file, int timeout, double maxMem)
    {
        file = WrapWithSeparators(file);
        string outFilePath = CreateTempFilePath();
        System.Diagnostics.ProcessStartInfo psi = CreateStartInfo(StringResolver.Resolve(539552122) + file + StringResolver.Resolve(539593378) + outFilePath, toolName, StringResolver.Resolve(539552160));
        try
        {
            RunProcess(psi, timeout, maxMem, toolName);
        }
        catch (System.Exception ex)
        {
            try
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(outFilePath));
            }
            catch
            {
            }
            throw ex;
        } // End Try
        return new ProcessRunner.TempDirectoryReader(outFilePath, System.Text.Encoding.UTF8);
    } // Method ends
} // Class CadConverter

/// <summary>
/// Each loader reads the file itself, or, when IsCompressed matches, only the first entry of a zip
/// archive; other entries are ignored, and an archive with no entries makes Entries[0] throw
/// ArgumentOutOfRangeException.
/// </summary>
internal sealed class DocumentLoader
{
    private static bool IsCompressed(string file)
    {
        // The extension is lowered before the comparison, so upper-case and lower-case spellings
        // of it both match; Path.GetExtension keeps the leading dot, so the resolved value is
        // compared in that form.
        bool result = System.IO.Path.GetExtension(file).ToLower() == StringResolver.Resolve(539547265);
        return result;
    }
    public static System.Xml.XmlDocument LoadXmlDocument(string file)
    {
        System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
        if (IsCompressed(file))
        {
            using (System.IO.Compression.ZipArchive zipArchive = System.IO.Compression.ZipFile.Open(file, System.IO.Compression.ZipArchiveMode.Read))
            {
                // The document is loaded while the archive and entry stream are open; returning
                // inside the using blocks still disposes both.
                using (System.IO.Stream entryStream = zipArchive.Entries[0].Open())
                {
                    xmlDocument.Load(entryStream);
                    return xmlDocument;
                }
            } // End Using
        } // End If
        xmlDocument.Load(file);
        return xmlDocument;
    }
    public static System.Xml.Linq.XElement LoadXElement(string file)
    {
        if (IsCompressed(file))
        {
            using (System.IO.Compression.ZipArchive zipArchive = System.IO.Compression.ZipFile.Open(file, System.IO.Compression.ZipArchiveMode.Read))
            {
                using (System.IO.Stream entryStream = zipArchive.Entries[0].Open())
                {
                    // XElement.Load reads the entry stream to its root element before the using
                    // blocks close the stream and the archive.
                    return System.Xml.Linq.XElement.Load(entryStream);
                }
            } // End Using
        } // End If
        return System.Xml.Linq.XElement.Load(file);
    }
    public static string ReadAllText(string file)
    {
        if (IsCompressed(file))
        {
            using (System.IO.Compression.ZipArchive zipArchive = System.IO.Compression.ZipFile.Open(file, System.IO.Compression.ZipArchiveMode.Read))
            {
                using (System.IO.Stream entryStream = zipArchive.Entries[0].Open())
                {
                    // StreamReader honours a byte order mark and otherwise assumes UTF-8, the same
                    // default File.ReadAllText uses on the plain-file path.
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(entryStream))
                    {
                        return sr.ReadToEnd();
                    }
                }
            } // End Using
        } // End If
        return System.IO.File.ReadAllText(file);
    }
} // Class DocumentLoader

public partial class ParameterValidator : UploadRequestBuilder
{
    /// <summary>
    /// Never reports a response as valid: a code equal to the resolved value becomes a
    /// ConnectionException carrying the message, element and raw content, and every other code
    /// returns false.
    /// </summary>
    public override bool IsResponseValid(string code, string message, System.Xml.Linq.XElement element, string content)
    {
        if (code == StringResolver.Resolve(539592012))
        {
            throw new ConnectionException(message, element, content);
        }
        return false;
    }
} // Class ParameterValidator

/// <summary>
/// Treats each written message as a JSON request to find an element in the active Revit document,
/// then select it and bring it into view.
/// </summary>
internal sealed class ElementSelector : ILogSink
{
    public void Write(string message)
    {
        // JObject.Parse throws on text that is not a JSON object, so each message must be one.
        Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(message);
        Autodesk.Revit.DB.Document document = RevitAddIn.RevitApp.ActiveUIDocument.Document;
        string targetName = Newtonsoft.Json.Linq.Extensions.Value<string>(json[StringResolver.Resolve(539592698)]);
        long elementId = 0L;
        // A numeric value is taken directly as an element id, for example "12345" becomes 12345;
        // any other text is matched against element parameters in the else branch.
        if (long.TryParse(targetName, out elementId))
        {
            // The id is checked before selecting; if no element has it, a dialog is shown and the
            // current selection is left unchanged.
            if (document.GetElement(ElementIdExtensions.ToElementId(elementId)) == null)
            {
                Autodesk.Revit.UI.TaskDialog.Show(StringResolver.Resolve(539548562), string.Format(StringResolver.Resolve(539548666), elementId), Autodesk.Revit.UI.TaskDialogCommonButtons.Ok);
                return;
            }
        }
        else
        {
            using (Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(document))
            {
                // Scans only elements that are neither types nor view-specific, and stops at the
                // first match, so if two elements carry the same value the one the collector
                // yields first is chosen.
                Autodesk.Revit.DB.Element element = System.Linq.Enumerable.FirstOrDefault(collector.WhereElementIsNotElementType().WhereElementIsViewIndependent(), candidate => MatchesName(candidate, targetName));
                if (element == null)
                {
                    Autodesk.Revit.UI.TaskDialog.Show(StringResolver.Resolve(539548562), string.Format(StringResolver.Resolve(539548616), targetName), Autodesk.Revit.UI.TaskDialogCommonButtons.Ok);
                    return;
                }
                // Storing the found id back into elementId lets both branches share the selection
                // code below.
                elementId = ElementIdExtensions.ToLong(element.Id);
            }
        }
        System.Collections.Generic.List<Autodesk.Revit.DB.ElementId> ids = new System.Collections.Generic.List<Autodesk.Revit.DB.ElementId> { ElementIdExtensions.ToElementId(elementId) };
        // Replaces the whole current selection with this single element; ShowElements then brings
        // it into view.
        RevitAddIn.RevitApp.ActiveUIDocument.Selection.SetElementIds(ids);
        RevitAddIn.RevitApp.ActiveUIDocument.ShowElements(ids);
    }

    /// <summary>
    /// Picks the type GUID parameter for element types and the instance GUID parameter otherwise;
    /// elements from Write's collector are never types, so that path always reads IFC_GUID.
    /// </summary>
    private static bool MatchesName(Autodesk.Revit.DB.Element element, string targetName)
    {
        Autodesk.Revit.DB.BuiltInParameter builtInParameter = element is Autodesk.Revit.DB.ElementType
            ? Autodesk.Revit.DB.BuiltInParameter.IFC_TYPE_GUID
            : Autodesk.Revit.DB.BuiltInParameter.IFC_GUID;
        Autodesk.Revit.DB.Parameter parameter = element.get_Parameter(builtInParameter);
        // Elements without the parameter give null here instead of throwing.
        string value = parameter == null ? null : parameter.AsString();
        return value == targetName;
    }
} // Class ElementSelector

/// <summary>
/// Singly linked node holding a Point2D; Index starts at -1, outside any zero-based position.
/// </summary>
internal sealed class Node
{
    public Point2D Item;
    public Node Next;
    public int Index = -1;
} // Class Node

/// <summary>
/// Static predicates over application kinds and ProjectState access rights.
/// </summary>
internal sealed class CadModuleFilter : ValidatorBase<ProjectState>
{
    private static bool IsSupportedApplication(System.Collections.Generic.List<ApplicationKind> kinds)
    {
        System.Collections.Generic.List<ApplicationKind> supported = new System.Collections.Generic.List<ApplicationKind> { ApplicationKind.CalbedexQa, ApplicationKind.CyvaNix, ApplicationKind.CalbedexFreeBim };
        // An empty list gives the default kind, which the next line rejects; a list with more than
        // one entry makes SingleOrDefault throw InvalidOperationException, so true needs exactly
        // one kind, and it must be in the supported list.
        ApplicationKind kind = System.Linq.Enumerable.SingleOrDefault(kinds);
        return kind != default(ApplicationKind) && supported.Contains(kind);
    }
    private static bool HasModule(Calbedex.Plugins.Core.RPC.CADModulesEnum module, System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.CADModulesEnum> modules)
    {
        return modules.Contains(module);
    }
    private static bool MatchesCadModule(ProjectState state)
    {
        // True only when the Field module appears in the project's CAD rights list.
        return HasModule(Calbedex.Plugins.Core.RPC.CADModulesEnum.Field, state.CadRights);
    }
    private static bool IsActive(ProjectState state)
    {
        // Delegates entirely to ProjectState.HasFmAccess.
        return state.HasFmAccess();
    }
    private static bool IsReadOnly(ProjectState state)
    {
        // Delegates entirely to ProjectState.HasQaOrFreeBimAccess.
        return state.HasQaOrFreeBimAccess();
    }
} // Class CadModuleFilter

/// <summary>
/// Mutable settings holder; getters return the stored values and references unchanged, so the items
/// list and callback are shared with whoever set them.
/// </summary>
public sealed class ViewSettings
{
    private string title;
    private int width;
    private int height;
    private int left;
    private int top;
    private double scale;
    private double opacity;
    private string author;
    private string notes;
    private System.Collections.Generic.List<ServiceCommandsBase> items;
    private System.Action callback;
    /// <summary>
    /// The only field with a non-default start value, so a new instance is enabled until
    /// SetEnabled(false) is called.
    /// </summary>
    private bool enabled = true;
    public string GetTitle()
    {
        return this.title;
    }
    public void SetTitle(string value)
    {
        this.title = value;
    }
    public int GetWidth()
    {
        return this.width;
    }
    public void SetWidth(int value)
    {
        this.width = value;
    }
    public int GetHeight()
    {
        return this.height;
    }
    public void SetHeight(int value)
    {
        this.height = value;
    }
    public int GetLeft()
    {
        return this.left;
    }
    public void SetLeft(int value)
    {
        this.left = value;
    }
    public int GetTop()
    {
        return this.top;
    }
    public void SetTop(int value)
    {
        this.top = value;
    }
    public double GetScale()
    {
        return this.scale;
    }
    public void SetScale(double value)
    {
        this.scale = value;
    }
    public double GetOpacity()
    {
        return this.opacity;
    }
    public void SetOpacity(double value)
    {
        this.opacity = value;
    }
    public string GetAuthor()
    {
        return this.author;
    }
    public void SetAuthor(string value)
    {
        this.author = value;
    }
    public string GetNotes()
    {
        return this.notes;
    }
    public void SetNotes(string value)
    {
        this.notes = value;
    }
    public System.Collections.Generic.List<ServiceCommandsBase> GetItems()
    {
        return this.items;
    }
    public void SetItems(System.Collections.Generic.List<ServiceCommandsBase> value)
    {
        this.items = value;
    }
    public bool GetEnabled()
    {
        return this.enabled;
    }
    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }
    public System.Action GetCallback()
    {
        return this.callback;
    }
    public void SetCallback(System.Action value)
    {
        this.callback = value;
    }
} // Class ViewSettings

/// <summary>
/// Returns the same resolved string on every call, independent of any instance state.
/// </summary>
internal sealed class DisplayNameProvider : FileBackedItem
{
    public override string GetElementName()
    {
        return StringResolver.Resolve(539619690);
    }
} // Class DisplayNameProvider
