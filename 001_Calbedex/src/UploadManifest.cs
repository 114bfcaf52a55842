/*
 * Holds the settings of an upload and round-trips them through XML: parameters, pending keys,
 * discipline selections, a model name, a model generation and a name format index. LoadFromXml
 * finds the root element inside arbitrary text, parses it, fills the loaded parameters and pending
 * keys, and then copies them into the working collections. Callers edit the working state through
 * AddParameter, AddPendingKey and similar methods, and SerializeToXml writes that working state
 * back out after the file's remarks. Disciplines are read into the primary selection but written
 * from the secondary one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Upload.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class UploadManifest
{
    /// <summary>
    /// Only the constructor sets this, and neither SerializeToXml nor LoadFromXml reads or writes
    /// it.
    /// </summary>
    public Dictionary<string, ComponentModel2> components;

    private PluginWeb_DisciplineSelection primaryDiscipline;
    private PluginWeb_DisciplineSelection secondaryDiscipline;
    private string modelName;
    private ModelGeneration modelGeneration;
    /// <summary>
    /// The Loaded* collections keep what the last load read. The working collections below are
    /// separate copies that callers edit and that SerializeToXml writes, so RestoreParameters can
    /// still go back to the loaded values.
    /// </summary>
    private Dictionary<string, string> loadedParameters = new Dictionary<string, string>();
    private Dictionary<string, string> parameters = new Dictionary<string, string>();
    private List<string> loadedPendingKeys = new List<string>();
    private List<string> pendingKeys = new List<string>();

    /// <summary>
    /// The model name starts as null, so WriteHeader leaves out the name attribute until a name is
    /// set or loaded.
    /// </summary>
    public UploadManifest()
    {
        NameFormatIndex = 0;
        PrimaryDiscipline = new PluginWeb_DisciplineSelection();
        SetSecondaryDiscipline(new PluginWeb_DisciplineSelection());
        SetModelName(null);
        components = new Dictionary<string, ComponentModel2>();
    }

    /// <summary>
    /// Only the constructor (0) and LoadFromXml assign this.
    /// </summary>
    public int NameFormatIndex { get; private set; }

    private PluginWeb_DisciplineSelection PrimaryDiscipline
    {
        get { return primaryDiscipline; }
        set { primaryDiscipline = value; }
    }

    public PluginWeb_DisciplineSelection GetSecondaryDiscipline()
    {
        return secondaryDiscipline;
    }

    public void SetSecondaryDiscipline(PluginWeb_DisciplineSelection selection)
    {
        secondaryDiscipline = selection;
    }

    private Dictionary<string, string> LoadedParameters
    {
        get { return loadedParameters; }
        set { loadedParameters = value; }
    }

    private Dictionary<string, string> Parameters
    {
        get { return parameters; }
        set { parameters = value; }
    }

    private List<string> LoadedPendingKeys
    {
        get { return loadedPendingKeys; }
        set { loadedPendingKeys = value; }
    }

    private List<string> PendingKeys
    {
        get { return pendingKeys; }
        set { pendingKeys = value; }
    }

    public string GetModelName()
    {
        return modelName;
    }

    public void SetModelName(string name)
    {
        modelName = name;
    }

    public ModelGeneration GetModelGeneration()
    {
        return modelGeneration;
    }

    private void SetModelGeneration(ModelGeneration generation)
    {
        modelGeneration = generation;
    }

    protected string RootElementName()
    {
        return StringResolver.Resolve(539567466);
    }

    /// <summary>
    /// Cuts the text at the first occurrence of the resolved marker. For example, if the marker
    /// starts at index 5, the first 5 characters are returned. Null text, or text without the
    /// marker, comes back unchanged.
    /// </summary>
    public static string TrimTrailingMarkup(string text)
    {
        if (text != null && text.Contains(StringResolver.Resolve(539567446)))
        {
            text = text.Substring(0, text.IndexOf(StringResolver.Resolve(539567446)));
        }
        return text;
    }

    /// <summary>
    /// Returns early when Logger.LogIfNull returns true for the working dictionary. Otherwise it
    /// inserts the key or overwrites it, so a repeated key keeps the last value.
    /// </summary>
    public void AddParameter(string key, string value)
    {
        if (Logger.LogIfNull(Parameters, StringResolver.Resolve(539567438)))
        {
            return;
        }

        if (Parameters.ContainsKey(key))
        {
            Parameters[key] = value;
        }
        else
        {
            Parameters.Add(key, value);
        }
    }

    /// <summary>
    /// A missing or non-integer attribute gives 0. Otherwise the index is checked against the
    /// number of pairs built by LabelFormatter.BuildPairs. With 3 pairs, an index of 3 is returned,
    /// while 4 logs a warning with both numbers and gives 0.
    /// </summary>
    private static int ReadNameFormatIndex(XDocument document)
    {
        XAttribute attribute = document?.Root?.Attribute(StringResolver.Resolve(539567358));
        int index;
        if (attribute == null || !int.TryParse(attribute.Value, out index))
        {
            return 0;
        }

        int available = LabelFormatter.BuildPairs(StringResolver.Resolve(539593029), StringResolver.Resolve(539592890)).Count;
        if (available >= index)
        {
            return index;
        }

        Logger.LogWarning(string.Format(StringResolver.Resolve(539567338), available, index), null);
        return 0;
    }

    /// <summary>
    /// The working parameters become a new dictionary copied from the argument, so later changes to
    /// the caller's dictionary do not reach this object.
    /// </summary>
    public void BackupParameters(Dictionary<string, string> values)
    {
        Parameters = new Dictionary<string, string>(values);
    }

    public void RestoreParameters()
    {
        // Recopies the loaded set, which discards every working change made since the last load.
        Parameters = new Dictionary<string, string>(LoadedParameters);
    }

    /// <summary>
    /// Returns a copy, so changes by the caller do not reach the working parameters.
    /// </summary>
    public Dictionary<string, string> CloneParameters()
    {
        return new Dictionary<string, string>(Parameters);
    }

    /// <summary>
    /// The out value is null whenever this returns false, including when the working dictionary is
    /// null.
    /// </summary>
    public bool TryGetParameter(string key, out string value)
    {
        value = null;
        Dictionary<string, string> current = Parameters;
        if (current == null)
        {
            return false;
        }
        return current.TryGetValue(key, out value);
    }

    /// <summary>
    /// The remarks are prepended unless they are empty or equal to the all-zero Guid text. The XML
    /// follows directly with no separator, which is why the loaders search for a marker. The output
    /// follows the call order: header, then disciplines, parameters and pending keys.
    /// </summary>
    public string SerializeToXml(string fileName, PluginFileBase file, ProjectDataModel project)
    {
        string result = string.Empty;
        if (!string.IsNullOrEmpty(file?.GetRemarks()))
        {
            string remarks = file?.GetRemarks();
            if (remarks != Guid.Empty.ToString())
            {
                result += file.GetRemarks();
            }
        }

        XElement root = new XElement(RootElementName());
        WriteHeader(root, fileName);
        WriteDisciplines(root);
        WriteParameters(root);
        WritePendingKeys(root);
        result += root.ToString();
        return result;
    }

    /// <summary>
    /// Skips everything before the first marker, parses the rest as XML and returns its name format
    /// index. It returns 0 when the marker is absent. Malformed XML after the marker makes
    /// XDocument.Parse throw.
    /// </summary>
    public static int ParseItemLimit(string text)
    {
        int start = text.IndexOf(StringResolver.Resolve(539567446), StringComparison.Ordinal);
        if (start >= 0)
        {
            text = text.Substring(start);
            return ReadNameFormatIndex(XDocument.Parse(text));
        }
        return 0;
    }

    public void LoadFromXml(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // The marker is joined with the root element name, so the ordinal search lands on the root
        // itself rather than on an earlier occurrence of the marker alone in the remarks.
        string marker = StringResolver.Resolve(539567446) + RootElementName();
        int start = text.IndexOf(marker, StringComparison.Ordinal);
        if (start < 0)
        {
            return;
        }

        text = text.Substring(start);
        XDocument document = XDocument.Parse(text);
        // The model name is only replaced when its attribute exists, so a manifest without it
        // keeps the current name.
        NameFormatIndex = ReadNameFormatIndex(document);

        XAttribute nameAttribute = document.Root.Attribute(StringResolver.Resolve(539567127));
        if (nameAttribute != null)
        {
            SetModelName(nameAttribute.Value);
        }

        ReadDisciplines(document);
        ReadParameters(document);
        ReadPendingKeys(document);

        XAttribute generationAttribute = document.Root.Element(StringResolver.Resolve(539567105))?.Attribute(StringResolver.Resolve(539567216));
        // A missing attribute resets the generation to None. Enum.Parse throws on a value that is
        // not a ModelGeneration name.
        SetModelGeneration(generationAttribute == null
            ? ModelGeneration.None
            : (ModelGeneration)Enum.Parse(typeof(ModelGeneration), generationAttribute.Value));
    }

    /// <summary>
    /// Precedence for the discipline is: a plain attribute on the root, then a constant attribute
    /// on the root, then a child element that carries all four values. The first two branches leave
    /// the other fields as they were.
    /// </summary>
    private void ReadDisciplines(XDocument document)
    {
        XAttribute disciplineAttribute = document.Root.Attribute(StringResolver.Resolve(539622594));
        XAttribute constantDisciplineAttribute = document.Root.Attribute(StringResolver.Resolve(539567206));
        if (disciplineAttribute != null)
        {
            PrimaryDiscipline.Discipline = disciplineAttribute.Value;
        }
        else if (constantDisciplineAttribute != null)
        {
            PrimaryDiscipline.ConstantDiscipline = true;
            PrimaryDiscipline.ConstantValueDiscipline = constantDisciplineAttribute.Value;
        }
        else
        {
            XElement disciplineElement = document.Root.Element(StringResolver.Resolve(539567181));
            XAttribute constantValue = disciplineElement?.Attribute(StringResolver.Resolve(539567206));
            XAttribute discipline = disciplineElement?.Attribute(StringResolver.Resolve(539622594));
            XAttribute subDiscipline = disciplineElement?.Attribute(StringResolver.Resolve(539622449));
            PrimaryDiscipline.ConstantValueDiscipline = constantValue?.Value;
            // The constant flag is true exactly when the child carries the constant attribute.
            // Without the child, all four fields become null or false.
            PrimaryDiscipline.ConstantDiscipline = constantValue != null;
            PrimaryDiscipline.Discipline = discipline?.Value;
            PrimaryDiscipline.SubDiscipline = subDiscipline?.Value;
        }

        // Root-level sub-discipline attributes are read after the child element, so they override
        // any sub-discipline the child set.
        XAttribute subDisciplineAttribute = document.Root.Attribute(StringResolver.Resolve(539622449));
        XAttribute constantSubDisciplineAttribute = document.Root.Attribute(StringResolver.Resolve(539567168));
        if (subDisciplineAttribute != null)
        {
            PrimaryDiscipline.SubDiscipline = subDisciplineAttribute.Value;
        }
        else if (constantSubDisciplineAttribute != null)
        {
            PrimaryDiscipline.ConstantSubDiscipline = true;
            PrimaryDiscipline.ConstantValueSubDiscipline = constantSubDisciplineAttribute.Value;
        }

        // Runs only after both the discipline and the sub-discipline have been filled in.
        ApplyDisciplineSelection();
    }

    /// <summary>
    /// The index attribute and the generation element are always written, even when the generation
    /// is None. The model name and file name are written only when non-empty.
    /// </summary>
    protected void WriteHeader(XElement root, string fileName)
    {
        root.SetAttributeValue(StringResolver.Resolve(539567358), NameFormatIndex.ToString());
        if (!string.IsNullOrEmpty(GetModelName()))
        {
            root.SetAttributeValue(StringResolver.Resolve(539567127), GetModelName());
        }
        if (!string.IsNullOrEmpty(fileName))
        {
            root.SetAttributeValue(StringResolver.Resolve(539573156), fileName);
        }

        XElement generationElement = new XElement(StringResolver.Resolve(539573142));
        generationElement.SetAttributeValue(StringResolver.Resolve(539567216), GetModelGeneration());
        root.Add(generationElement);
    }

    /// <summary>
    /// Each pair writes at most one attribute, and the constant form wins over the plain value.
    /// This mirrors the precedence used by ReadDisciplines.
    /// </summary>
    protected void WriteDisciplines(XElement root)
    {
        if (GetSecondaryDiscipline().ConstantDiscipline)
        {
            root.SetAttributeValue(StringResolver.Resolve(539567206), GetSecondaryDiscipline().ConstantValueDiscipline);
        }
        else if (!string.IsNullOrEmpty(GetSecondaryDiscipline().Discipline))
        {
            root.SetAttributeValue(StringResolver.Resolve(539622594), GetSecondaryDiscipline().Discipline);
        }

        if (GetSecondaryDiscipline().ConstantSubDiscipline)
        {
            root.SetAttributeValue(StringResolver.Resolve(539567168), GetSecondaryDiscipline().ConstantValueSubDiscipline);
            return;
        }
        if (!string.IsNullOrEmpty(GetSecondaryDiscipline().SubDiscipline))
        {
            root.SetAttributeValue(StringResolver.Resolve(539622449), GetSecondaryDiscipline().SubDiscipline);
        }
    }

    /// <summary>
    /// When names repeat, the first occurrence wins. An element missing either attribute throws a
    /// NullReferenceException. The final RestoreParameters replaces the working set, so any unsaved
    /// edits are lost on load.
    /// </summary>
    private void ReadParameters(XDocument document)
    {
        LoadedParameters = new Dictionary<string, string>();
        LoadedParameters.Clear();
        foreach (XElement element in document.Root.Elements(StringResolver.Resolve(539573120)))
        {
            if (LoadedParameters.ContainsKey(element.Attribute(StringResolver.Resolve(539591293)).Value))
            {
                continue;
            }
            LoadedParameters.Add(element.Attribute(StringResolver.Resolve(539591293)).Value, element.Attribute(StringResolver.Resolve(539573229)).Value);
        }
        RestoreParameters();
    }

    protected void WriteParameters(XElement root)
    {
        // Writes one element per entry, in dictionary enumeration order.
        foreach (KeyValuePair<string, string> parameter in Parameters)
        {
            XElement element = new XElement(StringResolver.Resolve(539573120));
            element.SetAttributeValue(StringResolver.Resolve(539591293), parameter.Key);
            element.SetAttributeValue(StringResolver.Resolve(539573229), parameter.Value);
            root.Add(element);
        }
    }

    /// <summary>
    /// Duplicates are accepted here, while ReadPendingKeys drops them on load. RemovePendingKey
    /// removes only the first match.
    /// </summary>
    public void AddPendingKey(string key)
    {
        PendingKeys.Add(key);
    }

    public void RemovePendingKey(string key)
    {
        if (PendingKeys.Contains(key))
        {
            PendingKeys.Remove(key);
        }
    }

    public List<string> ClonePendingKeys()
    {
        return new List<string>(PendingKeys);
    }

    private void WritePendingKeys(XElement root)
    {
        foreach (string key in PendingKeys)
        {
            XElement element = new XElement(StringResolver.Resolve(539573209));
            element.SetAttributeValue(StringResolver.Resolve(539573050), key);
            root.Add(element);
        }
    }

    /// <summary>
    /// The loaded list is cleared in place and refilled without duplicates. The working list then
    /// gets its own copy.
    /// </summary>
    private void ReadPendingKeys(XDocument document)
    {
        LoadedPendingKeys.Clear();
        foreach (XElement element in document.Root.Elements(StringResolver.Resolve(539573209)))
        {
            if (LoadedPendingKeys.Contains(element.Attribute(StringResolver.Resolve(539573050)).Value))
            {
                continue;
            }
            LoadedPendingKeys.Add(element.Attribute(StringResolver.Resolve(539573050)).Value);
        }
        PendingKeys = new List<string>(LoadedPendingKeys);
    }
}
