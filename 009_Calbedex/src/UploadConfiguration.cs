using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class UploadConfiguration
{
    #region Fields

    private int __schema;
    public Dictionary<string, CopiedRecord> Lookup;
    private PluginWeb_DisciplineSelection __disc;
    private PluginWeb_DisciplineSelection __subd;
    private string __nomenclature;
    private ViewOptions __discipline;

    private Dictionary<string, string> __extendedProps = new Dictionary<string, string>();
    private Dictionary<string, string> __changedParamValue = new Dictionary<string, string>();
    private List<string> __unextractedParams = new List<string>();
    private List<string> __tags = new List<string>();

    #endregion Fields

    #region Constructor

    public UploadConfiguration()
    {
        __schema = 0;
        __disc = new PluginWeb_DisciplineSelection();
        __subd = new PluginWeb_DisciplineSelection();
        __nomenclature = null;

        Lookup = new Dictionary<string, CopiedRecord>();
    }
    #endregion Constructor

    #region Properties

    public int GetMaxCount()
    {
        return __schema;
    }

    private void SetMaxCount(int value)
    {
        __schema = value;
    }

    private PluginWeb_DisciplineSelection Discipline
    {
        get { return __disc; }
        set { __disc = value; }
    }

    public PluginWeb_DisciplineSelection GetActiveSelection()
    {
        return __subd;
    }

    public void SetActiveSelection(PluginWeb_DisciplineSelection value)
    {
        __subd = value;
    }

    /// <summary>The discipline read from the extraction data becomes the selection written back.</summary>
    public void UpdateDisciplineState()
    {
        SetActiveSelection(Discipline);
    }

    private Dictionary<string, string> ExtendedProps { get => __extendedProps; set => __extendedProps = value; }

    private Dictionary<string, string> ChangedParamValue { get => __changedParamValue; set => __changedParamValue = value; }

    private List<string> UnextractedParams { get => __unextractedParams; set => __unextractedParams = value; }

    private List<string> Tags { get => __tags; set => __tags = value; }

    public string GetSource()
    {
        return __nomenclature;
    }

    public void SetSource(string value)
    {
        __nomenclature = value;
    }

    public ViewOptions GetImportMode()
    {
        return __discipline;
    }

    private void SetImportMode(ViewOptions value)
    {
        __discipline = value;
    }
    #endregion Properties

    #region Methods

    protected string GetRootElementName()
    {
        return StringTable.Get(1874072837);
    }

    public string GetDefaultName()
    {
        return string.Empty;
    }

    public static string TrimAfterMarker(string value)
    {
        // Only the text before the first marker is kept. Null, or text without the marker, is
        // returned unchanged.
        if (value != null && value.Contains(StringTable.Get(1874072881)))
        {
            value = value.Substring(0, value.IndexOf(StringTable.Get(1874072881)));
        }

        return value;
    }

    public void AddOrUpdateValue(string paramToGet, string propToChangeValue)
    {
        if (FileLogger.LogNullArgument(ChangedParamValue, StringTable.Get(1874072873)))
        {
            return;
        }

        if (!ChangedParamValue.ContainsKey(paramToGet))
        {
            ChangedParamValue.Add(paramToGet, propToChangeValue);
        }

        ChangedParamValue[paramToGet] = propToChangeValue;
    }

    private static int GetRevisionID(XDocument upload_data)
    {
        XAttribute countAttribute = upload_data?.Root?.Attribute(StringTable.Get(1874072729));
        int count;
        if (countAttribute == null || !int.TryParse(countAttribute.Value, out count))
        {
            return 0;
        }

        // The stored count is accepted only when it does not exceed the number of available key
        // variants. For example, with 3 variants a count of 2 is returned and a count of 5 gives
        // 0, with a debug log entry.
        int available = KeyPairBuilder.BuildKeyVariants(StringTable.Get(1874119959), StringTable.Get(1874119948)).Count;
        if (available >= count)
        {
            return count;
        }

        FileLogger.Debug(string.Format(StringTable.Get(1874072709), available, count), null);
        return 0;
    }

    public string SerializeToXml(string configFileName, UploadedFileBase file, UploadContext context)
    {
        string xml = string.Empty;

        // A tag that equals the empty Guid string is not written. Any other non-empty tag is
        // placed directly before the root element, and the loaders find the marker to skip past
        // it.
        if (!string.IsNullOrEmpty(file?.GetTag()))
        {
            string uploadItemTargetTaskIdStr = file?.GetTag();
            Guid emptyGuid = Guid.Empty;

            if (uploadItemTargetTaskIdStr != emptyGuid.ToString())
            {
                xml += file.GetTag();
            }
        }

        // Header, disciplines, bindings and tags are written in this order onto a single root
        // element.
        XElement datExtractionExe = new XElement(GetRootElementName());
        WriteHeader(datExtractionExe, configFileName);
        WriteDisciplines(datExtractionExe);
        WriteBindings(datExtractionExe);
        WriteTags(datExtractionExe);

        xml += datExtractionExe.ToString();

        return xml;
    }

    public static int ParseItemCount(string src)
    {
        string m1 = StringTable.Get(1874072881);
        int k1 = src.IndexOf(m1, StringComparison.Ordinal);
        if (k1 < 0)
            return 0;

        // The text is cut to start at the first marker before parsing. A null src throws, and text
        // without the marker gives 0.
        src = src.Substring(k1);
        return GetRevisionID(XDocument.Parse(src));
    }

    /// <summary>
    /// extracts the upload data from passed file and extract the data for settings if any
    /// </summary>
    /// <param name="xdata"></param>
    public void LoadFromXml(string xdata)
    {
        if (string.IsNullOrEmpty(xdata))
            return;

        // Parsing starts at the marker followed by the root element name. Any text ahead of it,
        // such as the tag that SerializeToXml writes first, is skipped. If the marker is not
        // found, nothing is loaded and the current state is left as it was.
        string m1 = StringTable.Get(1874072881) + GetRootElementName();
        int k1 = xdata.IndexOf(m1, StringComparison.Ordinal);
        if (k1 < 0)
            return;

        xdata = xdata.Substring(k1);
        XDocument upload_data = XDocument.Parse(xdata);

        // A missing or non-numeric count loads as 0. A count larger than the available key
        // variants also loads as 0.
        SetMaxCount(GetRevisionID(upload_data));

        XAttribute algoAttribute = upload_data.Root.Attribute(StringTable.Get(1874072690));
        if(algoAttribute != null)
        {
            SetSource(algoAttribute.Value);
        }

        // The order matters here. Extracting extended properties replaces ChangedParamValue with
        // the stored bindings, so values set before loading are discarded. Extracting unextracted
        // parameters then replaces Tags.
        ExtractDisciplineInfo(upload_data);

        ExtractExtendedProps(upload_data);

        ExtractUnextractedParams(upload_data);

        XAttribute importModeAttribute = upload_data.Root.Element(StringTable.Get(1874072604))?.Attribute(StringTable.Get(1874072587));
        // Enum.Parse throws on a value that is not a ViewOptions name or number. A missing element
        // or attribute gives ViewOptions.None.
        SetImportMode(importModeAttribute == null ? ViewOptions.None : (ViewOptions)Enum.Parse(typeof(ViewOptions), importModeAttribute.Value));
    }

    /// <summary>
    /// extracts the discipline information from ExtractionData xml file
    /// </summary>
    /// <param name="upload_data"></param>
    private void ExtractDisciplineInfo(XDocument upload_data)
    {
        XAttribute discipline = upload_data.Root.Attribute(StringTable.Get(1874088861));
        XAttribute constantDiscipline = upload_data.Root.Attribute(StringTable.Get(1874072577));

        if (discipline != null)
        {
            // Disciplines are looked up in a set order. A discipline attribute on the root wins,
            // then a constant discipline on the root. Only when neither is present is the
            // classification child element read.
            Discipline.Discipline = discipline.Value;
        }
        else if (constantDiscipline != null)
        {
            Discipline.ConstantDiscipline = true;
            Discipline.ConstantValueDiscipline = constantDiscipline.Value;
        }
        else
        {
            XElement classification = upload_data.Root.Element(StringTable.Get(1874072616));
            XAttribute constantDiv = classification?.Attribute(StringTable.Get(1874072577));
            XAttribute designatedDiv = classification?.Attribute(StringTable.Get(1874088861));
            XAttribute designatedSubDiv = classification?.Attribute(StringTable.Get(1874088844));

            Discipline.ConstantValueDiscipline = constantDiv?.Value;
            Discipline.ConstantDiscipline = (constantDiv != null);
            Discipline.Discipline = designatedDiv?.Value;
            Discipline.SubDiscipline = designatedSubDiv?.Value;
        }

        XAttribute subDiscipline = upload_data.Root.Attribute(StringTable.Get(1874088844));
        XAttribute constantSubDiscipline = upload_data.Root.Attribute(StringTable.Get(1874072539));

        if (subDiscipline != null)
        {
            // A sub-discipline attribute on the root overrides whatever the classification branch
            // above set. A constant sub-discipline is used only when that attribute is absent. If
            // both are missing, the earlier values are kept.
            Discipline.SubDiscipline = subDiscipline.Value;
        }
        else if (constantSubDiscipline != null)
        {
            Discipline.ConstantSubDiscipline = true;
            Discipline.ConstantValueSubDiscipline = constantSubDiscipline.Value;
        }

        UpdateDisciplineState();
    }

    protected void WriteHeader(XElement datExtractionExe, string configFileName)
    {
        // The count is always written, even when it is 0, so GetRevisionID can read it back.
        datExtractionExe.SetAttributeValue(StringTable.Get(1874072729), GetMaxCount().ToString());

        if (!string.IsNullOrEmpty(GetSource()))
        {
            datExtractionExe.SetAttributeValue(StringTable.Get(1874072690), GetSource());
        }

        if (!string.IsNullOrEmpty(configFileName))
        {
            datExtractionExe.SetAttributeValue(StringTable.Get(1874072575), configFileName);
        }

        XElement revisionID = new XElement(StringTable.Get(1874072561));
        revisionID.SetAttributeValue(StringTable.Get(1874072587), GetImportMode());

        datExtractionExe.Add(revisionID);
    }

    protected void WriteDisciplines(XElement datExtractionExe)
    {
        // A constant discipline takes precedence over a named one. If neither is set, no attribute
        // is written. The same rule applies to the sub-discipline below.
        if (GetActiveSelection().ConstantDiscipline)
        {
            datExtractionExe.SetAttributeValue(StringTable.Get(1874072577), GetActiveSelection().ConstantValueDiscipline);
        }
        else if (!string.IsNullOrEmpty(GetActiveSelection().Discipline))
        {
            datExtractionExe.SetAttributeValue(StringTable.Get(1874088861), GetActiveSelection().Discipline);
        }

        if (GetActiveSelection().ConstantSubDiscipline)
        {
            datExtractionExe.SetAttributeValue(StringTable.Get(1874072539), GetActiveSelection().ConstantValueSubDiscipline);
        }
        else if (!string.IsNullOrEmpty(GetActiveSelection().SubDiscipline))
        {
            datExtractionExe.SetAttributeValue(StringTable.Get(1874088844), GetActiveSelection().SubDiscipline);
        }
    }

    private void ExtractExtendedProps(XDocument upload_data)
    {
        ExtendedProps = new Dictionary<string, string>();
        ExtendedProps.Clear();

        // When a key is repeated, the first occurrence wins and later duplicates are ignored. An
        // element without the key or value attribute throws a NullReferenceException.
        foreach (XElement xElement in upload_data.Root.Elements(StringTable.Get(1874072475)))
        {
            if (ExtendedProps.ContainsKey(xElement.Attribute(StringTable.Get(1874118021)).Value))
            {
                continue;
            }

            ExtendedProps.Add(xElement.Attribute(StringTable.Get(1874118021)).Value, xElement.Attribute(StringTable.Get(1874072456)).Value);
        }

        // Loaded bindings become the current parameter values and replace any earlier changes.
        ReplaceValuesWithBindings();
    }

    public void LoadValues(Dictionary<string, string> values)
    {
        // The dictionary is copied, so later changes by the caller do not affect this
        // configuration.
        ChangedParamValue = new Dictionary<string, string>(values);
    }

    public void ReplaceValuesWithBindings()
    {
        ChangedParamValue = new Dictionary<string, string>(ExtendedProps);
    }

    /// <summary>
    /// A copy is returned, so callers cannot change the stored values through it.
    /// </summary>
    public Dictionary<string, string> CloneValues()
    {
        return new Dictionary<string, string>(ChangedParamValue);
    }

    public bool TryLookupValue(string key, out string value)
    {
        // When no entry is found, value is null and the result is false.
        value = null;
        if (ChangedParamValue == null)
            return false;

        return ChangedParamValue.TryGetValue(key, out value);
    }

    protected void WriteBindings(XElement datExtractionExe)
    {
        foreach (KeyValuePair<string, string> json in ChangedParamValue)
        {
            XElement objData = new XElement(StringTable.Get(1874072475));

            objData.SetAttributeValue(StringTable.Get(1874118021), json.Key);
            objData.SetAttributeValue(StringTable.Get(1874072456), json.Value);

            datExtractionExe.Add(objData);
        }
    }

    public void AddTag(string param)
    {
        // Duplicates are allowed here, unlike in loading, which removes them.
        Tags.Add(param);
    }

    public void RemoveTag(string param)
    {
        // List.Remove drops only the first matching entry.
        if (Tags.Contains(param))
        {
            Tags.Remove(param);
        }
    }

    public List<string> GetTagsCopy()
    {
        return new List<string>(Tags);
    }

    protected void WriteTags(XElement datExtractionExe)
    {
        foreach (string param in Tags)
        {
            XElement objData = new XElement(StringTable.Get(1874072500));
            objData.SetAttributeValue(StringTable.Get(1874072405), param);

            datExtractionExe.Add(objData);
        }
    }

    private void ExtractUnextractedParams(XDocument upload_data)
    {
        UnextractedParams.Clear();

        foreach (XElement xElement in upload_data.Root.Elements(StringTable.Get(1874072500)))
        {
            // Duplicate tag names in the XML are collapsed to one entry, keeping the first-seen
            // order.
            if (!UnextractedParams.Contains(xElement.Attribute(StringTable.Get(1874072405)).Value))
            {
                UnextractedParams.Add(xElement.Attribute(StringTable.Get(1874072405)).Value);
            }
        }

        Tags = new List<string>(UnextractedParams);
    }
    #endregion Methods
}
