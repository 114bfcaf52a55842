/*
 * Builds generated text from a prefix and a suffix that subclasses supply, and gives subclasses a
 * helper that emits one formatted line per member of every distinct value type named by the field
 * descriptors and export options. Generate calls BuildPrefix before BuildSuffix and joins them in
 * that order. BuildMemberLines runs CollectOwners and expands each owner type's member names into
 * AddMemberLine. AddMemberLine checks the type name with EnsureNotReserved and formats the line
 * through the TokenReplacer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract class TypeScriptGeneratorBase {
    protected readonly List<SheetExportOptions> exportOptions;

    protected readonly List<RequestState> fieldDescriptors;

    private readonly TokenReplacer tokenReplacer;

    /// <summary>
    /// EnsureNotReserved refuses any type name whose leading part matches an entry here.
    /// </summary>
    private readonly HashSet<string> reservedNames = new HashSet<string>() { ResourceStringLoader.LookupString(1372492032) };

    /// <summary>
    /// Constructor.
    /// </summary>
    public TypeScriptGeneratorBase(TokenReplacer context, List<SheetExportOptions> modIf, List<RequestState> allDatas)
    {
        this.exportOptions = modIf;
        this.fieldDescriptors = allDatas;
        this.tokenReplacer = context;
    }

    protected abstract System.Text.StringBuilder BuildPrefix(bool isShortName);

    protected abstract System.Text.StringBuilder BuildSuffix();

    /// <summary>
    /// Gets the current context.
    /// </summary>
    public TokenReplacer GetOptions()
    {
        return this.tokenReplacer;
    }

    /// <summary>
    /// Builds the generated text from the prefix and the suffix.
    /// </summary>
    public ServerCredentials Generate(bool isShortMdxName)
    {
        var schemaQuery = this.BuildPrefix(isShortMdxName);
        var dictionaryQuery = this.BuildSuffix();
        var mdxStringBuilder = new System.Text.StringBuilder();
        mdxStringBuilder.Append(schemaQuery);
        mdxStringBuilder.Append(dictionaryQuery);

        // The title comes from the token replacer, and the third value is always an empty string.
        return new ServerCredentials(this.GetOptions().GetTitle(), mdxStringBuilder.ToString(), string.Empty);
    }

    /// <summary>
    /// Builds the member lines for all collected types.
    /// </summary>
    protected GeneratedLines BuildMemberLines()
    {
        var dax = new GeneratedLines {
            Lines = new List<string>()
        };

        // Holds the member names already handled. It is shared across all owner types, so a name
        // seen on an earlier type is skipped for every later type.
        var colList = new HashSet<string>();

        foreach (var col in this.CollectOwners())
        {
            // EntityId and long owners produce no member lines.
            if (col.GetValueType() == typeof(EntityId) || col.GetValueType() == typeof(long))
            {
                continue;
            }

            // For a collection owner, the members are read from its element type rather than from
            // the collection type.
            var type = col.IsCollection ? SerializationHelpers.GetElementType(col.GetValueType()) : col.GetValueType();
            var props = ClrTypeHelper.Describe(type, ReflectionMode.Private).GetMemberNames()
                .Where(p => p != ResourceStringLoader.LookupString(1372492048) && p != ResourceStringLoader.LookupString(1372492068))
                .ToList();

            foreach (var prop in props)
            {
                this.AddMemberLine(colList, prop, type, dax.Lines);
            }
        }

        return dax;
    }

    /// <summary>
    /// Checks that the given type name does not start with a reserved name.
    /// </summary>
    /// <param name="propName">Name to check.</param>
    private void EnsureNotReserved(string propName)
    {
        // Only the text before the first occurrence of the separator is compared. When there is no
        // separator, the whole name is compared.
        int bracketIndex = propName.IndexOf(ResourceStringLoader.LookupString(1372473081));
        var partToCheck = bracketIndex != -1 ? propName.Substring(0, bracketIndex) : propName;

        if (this.reservedNames.Contains(partToCheck))
        {
            throw new InvalidCastException(ResourceStringLoader.LookupString(1372492022) + partToCheck + ResourceStringLoader.LookupString(1372492002));
        }
    }

    /// <summary>
    /// Adds in sub query to declare and initialize nested object.
    /// </summary>
    /// <param name="itemName"> Fully Qualified Column Name.</param>
    /// <param name="item"> Column Type.</param>
    /// <param name="dictionaryQuery"> List that receives the generated lines.</param>
    private void AddMemberLine(HashSet<string> colList, string itemName, Type item, List<string> dictionaryQuery)
    {
        // Returns before any check when the name was already added, so the reserved-name check and
        // formatting happen at most once per member name.
        if (colList.Contains(itemName))
        {
            return;
        }

        colList.Add(itemName);

        // Ignored names are still recorded in the set, so later types do not reconsider them.
        if (!ClrTypeHelper.IsIgnored(itemName))
        {
            this.EnsureNotReserved(item.Name);
            var tableName = ClrTypeHelper.GetTableName(item);
            var query = ResourceStringLoader.LookupString(1372531557);
            // The open tag is inserted only when the raw table name is not already among the
            // replacer's keys.
            if (!this.GetOptions().ContainsAnyKey(tableName))
            {
                query += ResourceStringLoader.LookupString(1372491818) + this.GetOptions().GetOpenTag() + ResourceStringLoader.LookupString(1372536304);
            }

            // The key check above uses the raw table name, but the line is written with the
            // replaced name.
            tableName = this.GetOptions().Apply(tableName);
            query += tableName + ResourceStringLoader.LookupString(1372536304) + ClrTypeHelper.FormatMemberName(itemName, false) + ResourceStringLoader.LookupString(1372531557);
            dictionaryQuery.Add(string.Format(ResourceStringLoader.LookupString(1372491793), '{', itemName, '}', query));
        }
    }

    /// <summary>
    /// Extract all columns from the source data configuration.
    /// </summary>
    private List<OwnerInfo> CollectOwners()
    {
        RequestState allData;
        var cols = new Dictionary<string, OwnerInfo>();
        foreach (var allData_ in this.fieldDescriptors)
        {
            allData = allData_;
            // Owners are keyed by the full name of their value type. The first descriptor with a
            // given type wins, and later ones are dropped.
            if (cols.ContainsKey(allData.Category.GetValueType().FullName))
            {
                continue;
            }

            cols.Add(allData.Category.GetValueType().FullName, allData.Category);
        }

        // Export option items and formats are added after the field descriptors, and only for
        // types not yet present. A format with a null value type is skipped.
        foreach (var singleTable in this.exportOptions)
        {
            foreach (var singleProp in singleTable.Items)
            {
                if (!cols.ContainsKey(singleProp.Category.GetValueType().FullName))
                {
                    cols.Add(singleProp.Category.GetValueType().FullName, singleProp.Category);
                }
            }

            if (singleTable.Format.GetValueType() != null && !cols.ContainsKey(singleTable.Format.GetValueType().FullName))
            {
                cols.Add(singleTable.Format.GetValueType().FullName, singleTable.Format);
            }
        }

        return cols.Values.ToList();
    }

    public sealed class GeneratedLines
    {
        public List<string> Lines = new List<string>();
    }
}
