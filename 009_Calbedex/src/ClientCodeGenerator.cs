/*
 * Produces the text of a client source file from the owner's settings, the property items and the
 * project groups held by the base builder. Generate joins the header from BuildHeader and the
 * footer from BuildFooter into one string. It returns that string as a FileLocation tagged with
 * the owner's language code. Header, footer and each method pick among variants by testing
 * isEnabled first and isCaseSensitive second, so those flags must not change while one Generate
 * call runs. Import detection and method generation both skip projects that have an Owner, which
 * keeps the imports matched to the methods actually written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Builds the source code of a client class for the configured services and their parameters
/// </summary>
internal sealed class ClientCodeGenerator : DocumentBuilder
{
    private bool m_IncludeDocs = true;
    /// <summary>
    /// Defaults to 1. BuildFooter reads it only when isEnabled and isCaseSensitive are both false.
    /// </summary>
    private int m_IndentSize = 1;

    /// <summary>
    /// All three arguments go straight to DocumentBuilder. The generator keeps no copy of its own.
    /// </summary>
    public ClientCodeGenerator(
        TextReplacer owner,
        List<ProjectDetails> projects,
        List<ItemInfo> items
    ) : base(owner, projects, items) { }

    public bool GetIncludeDocs()
    {
        return m_IncludeDocs;
    }

    public void SetIncludeDocs(bool includeDocs)
    {
        m_IncludeDocs = includeDocs;
    }

    public int GetIndentSize()
    {
        return m_IndentSize;
    }

    /// <summary>
    /// There is no range check, so zero or negative values reach the footer formatting unchanged.
    /// </summary>
    public void SetIndentSize(int indentSize)
    {
        m_IndentSize = indentSize;
    }

    /// <summary>
    /// The header and footer are built independently and concatenated in that order. includeImports
    /// affects only the header, and the third FileLocation argument is always empty.
    /// </summary>
    public FileLocation Generate(bool includeImports)
    {
        StringBuilder header = BuildHeader(includeImports);
        StringBuilder footer = BuildFooter();

        var sb = new StringBuilder();
        sb.Append(header);
        sb.Append(footer);

        return new FileLocation(GetOwner().GetLanguageCode(), sb.ToString(), string.Empty);
    }

    protected override StringBuilder BuildHeader(bool includeImports)
    {
        var sb = new StringBuilder();
        // This first line is written whatever the owner flags are.
        sb.AppendLine(StringTable.Get(1874159208));

        // The three branches are mutually exclusive and isEnabled wins even when isCaseSensitive
        // is also true. isStrict is consulted only when isEnabled is false and isCaseSensitive is
        // true.
        if (GetOwner().isEnabled)
        {
            sb.AppendLine(StringTable.Get(1874159161));
            sb.AppendLine(StringTable.Get(1874159077));
        }
        else if (GetOwner().isCaseSensitive)
        {
            // One variant string feeds both lines, so the paired lines always agree on it.
            string variant = GetOwner().isStrict ? StringTable.Get(1874158929) : StringTable.Get(1874159008);
            sb.AppendLine(StringTable.Get(1874158916) + variant + StringTable.Get(1874158877));
            sb.AppendLine(StringTable.Get(1874158905) + variant + StringTable.Get(1874158806));
        }
        else
        {
            sb.AppendLine(StringTable.Get(1874158840));
            sb.AppendLine(StringTable.Get(1874158764));
        }

        // When this is false, no type-dependent lines and no trailing blank line are written.
        if (includeImports)
        {
            // Output order is the identifier line, then the long line, then the collected type
            // lines. For example, a project whose only special parameter is a long? yields the
            // long line and then any collected types.
            DocumentBuilder.Output types = CollectTypes();

            if (UsesIdentifiers())
            {
                sb.AppendLine(StringTable.Get(1874158693));
            }

            if (UsesLongs())
            {
                sb.AppendLine(StringTable.Get(1874158639));
            }

            if (types.lines.Any())
            {
                sb.AppendLine(StringTable.Get(1874158577));
                foreach (string line in types.lines)
                {
                    sb.AppendLine(line);
                }
            }

            // A blank line separates the imports from the text that BuildFooter starts with.
            sb.AppendLine();
        }

        return sb;
    }

    /// <summary>
    /// Returns true as soon as any property qualifies. Otherwise it checks the Settings and every
    /// item Source of each project with an empty or null Owner, the same set that BuildMethods
    /// turns into methods.
    /// </summary>
    private bool UsesIdentifiers()
    {
        if (properties.Any(item => ContainsIdentifier(item.Source)))
        {
            return true;
        }

        return groups
            .Where(project => string.IsNullOrEmpty(project.Owner))
            .Any(project => ContainsIdentifier(project.Settings) || project.Items.Any(item => ContainsIdentifier(item.Source)));
    }

    /// <summary>
    /// Mirrors UsesIdentifiers, testing for long instead of Identifier2.
    /// </summary>
    private bool UsesLongs()
    {
        if (properties.Any(item => ContainsLong(item.Source)))
        {
            return true;
        }

        return groups
            .Where(project => string.IsNullOrEmpty(project.Owner))
            .Any(project => ContainsLong(project.Settings) || project.Items.Any(item => ContainsLong(item.Source)));
    }

    /// <summary>
    /// Inspects only one level: the source type, the element type and, for a pair, its type
    /// arguments. A pair of string and Identifier2? gives true, but an Identifier2 nested deeper
    /// than that is not found.
    /// </summary>
    private static bool ContainsIdentifier(DataTypeDescriptor type)
    {
        if (type == null)
        {
            return false;
        }

        if (type.GetSourceType() == typeof(Identifier2) || type.GetSourceType() == typeof(Identifier2?)
            || type.ElementType == typeof(Identifier2) || type.ElementType == typeof(Identifier2?))
        {
            return true;
        }

        // A pair whose type arguments are null falls through to false.
        if (type.IsPair && type.GetTypeArguments() != null)
        {
            return type.GetTypeArguments().Any(argument => argument == typeof(Identifier2) || argument == typeof(Identifier2?));
        }

        return false;
    }

    private static bool ContainsLong(DataTypeDescriptor type)
    {
        if (type == null)
        {
            return false;
        }

        if (type.GetSourceType() == typeof(long) || type.GetSourceType() == typeof(long?)
            || type.ElementType == typeof(long) || type.ElementType == typeof(long?))
        {
            return true;
        }

        if (type.IsPair && type.GetTypeArguments() != null)
        {
            return type.GetTypeArguments().Any(argument => argument == typeof(long) || argument == typeof(long?));
        }

        return false;
    }

    protected override StringBuilder BuildFooter()
    {
        var sb = new StringBuilder();

        // The brace is passed as a format argument rather than written into the format string,
        // where a literal brace would need escaping.
        sb.AppendLine(string.Format(StringTable.Get(1874158483), GetOwner().GetLanguageCode(), '{'));
        sb.AppendLine();

        // Only in the mode where both flags are false does the footer declare one member per
        // property, each with its declared type name.
        if (!GetOwner().isEnabled && !GetOwner().isCaseSensitive)
        {
            sb.AppendLine(string.Format(StringTable.Get(1874158520), GetIndentSize()));
            sb.AppendLine(StringTable.Get(1874158410));
            // Every property needs a non-null Source here. Unlike ContainsIdentifier, this path
            // calls GetSourceType without a null check.
            properties.ForEach(item => sb.AppendLine(
                StringTable.Get(1874161265) + item.Label + StringTable.Get(1874129550)
                + ContractFactory.CreateContract(item.Source.GetSourceType(), NameStyle.Declaration).GetName()
                + StringTable.Get(1874082313)));
            sb.AppendLine(StringTable.Get(1874158364));
        }

        // The same non-empty footer test gates a second line further down, so both appear or
        // neither does.
        if (!string.IsNullOrEmpty(GetOwner().footer))
        {
            sb.AppendLine(StringTable.Get(1874158354) + GetOwner().footer + StringTable.Get(1874158373));
        }

        sb.AppendLine();

        // Builds one constructor argument per property from its camel-cased label and type. With
        // two properties, adding the mode-dependent argument at 216 gives three arguments in the
        // joined list.
        List<string> arguments = properties
            .Select(item => string.Format(
                StringTable.Get(1874098171),
                ContractFactory.ToCamelCaseSegment(item.Label, false),
                ContractFactory.CreateContract(item.Source.GetSourceType(), NameStyle.Declaration).GetName()))
            .ToList();

        string prefix = StringTable.Get(1874158300);
        string suffix;
        if (GetOwner().isEnabled)
        {
            suffix = StringTable.Get(1874158226);
        }
        else if (GetOwner().isCaseSensitive)
        {
            suffix = StringTable.Get(1874158313);
        }
        else
        {
            suffix = StringTable.Get(1874158272);
        }
        // This argument is always last, after every property argument.
        arguments.Add(prefix + suffix);

        sb.AppendLine(string.Format(StringTable.Get(1874158260), string.Join(StringTable.Get(1874131710), arguments), '{'));

        // In the both-false mode the constructor body assigns each property from the parameter of
        // the same camel-cased name.
        if (!GetOwner().isEnabled && !GetOwner().isCaseSensitive)
        {
            sb.AppendLine(string.Format(StringTable.Get(1874158168), '{'));
            properties.ForEach(item => sb.AppendLine(
                StringTable.Get(1874161611) + item.Label + StringTable.Get(1874129550)
                + ContractFactory.ToCamelCaseSegment(item.Label, false)
                + StringTable.Get(1874082313)));
            sb.AppendLine(string.Format(StringTable.Get(1874158194), '}'));
        }

        sb.AppendLine(string.Format(StringTable.Get(1874158182), '}'));
        sb.AppendLine();

        // The kind text depends only on whether either flag is set, unlike the three-way choices
        // elsewhere.
        string kind = GetOwner().isEnabled || GetOwner().isCaseSensitive ? StringTable.Get(1874158083) : StringTable.Get(1874158107);
        sb.AppendLine(StringTable.Get(1874158125) + kind + StringTable.Get(1874158055));
        sb.AppendLine(string.Format(StringTable.Get(1874157979), '{'));

        if (!GetOwner().isEnabled && !GetOwner().isCaseSensitive)
        {
            sb.AppendLine(StringTable.Get(1874157960) + GetOwner().GetLanguageCode() + StringTable.Get(1874158005));
        }

        if (!string.IsNullOrEmpty(GetOwner().footer))
        {
            sb.AppendLine(StringTable.Get(1874157989) + GetOwner().GetLanguageCode() + StringTable.Get(1874157904));
        }

        sb.AppendLine(StringTable.Get(1874157950));

        if (!GetOwner().isEnabled && !GetOwner().isCaseSensitive)
        {
            sb.AppendLine(StringTable.Get(1874157855));
            sb.AppendLine(StringTable.Get(1874157876));
        }

        sb.AppendLine(StringTable.Get(1874157765));
        sb.AppendLine(string.Format(StringTable.Get(1874157796), '}'));
        sb.AppendLine(string.Format(StringTable.Get(1874158182), '}'));
        sb.AppendLine();

        // Methods appear in the order the projects appear in groups.
        foreach (string method in BuildMethods())
        {
            sb.AppendLine(method);
        }

        // Closes the class that the first footer line opened.
        sb.AppendLine(string.Format(StringTable.Get(1874077142), '}'));
        sb.AppendLine();

        return sb;
    }

    /// <summary>
    /// Returns one text block per project with an empty or null Owner, and skips projects that have
    /// an Owner.
    /// </summary>
    private IEnumerable<string> BuildMethods()
    {
        var methods = new List<string>();

        foreach (ProjectDetails project in groups)
        {
            if (!string.IsNullOrEmpty(project.Owner))
            {
                continue;
            }

            var output = new StringBuilder();

            // Overload items are found by their description, and overloadNames keeps their order
            // from project.Items.
            bool isOverloaded = project.Items.Any(IsOverloadParameter);
            string[] overloadNames = isOverloaded
                ? project.Items.Where(IsOverloadParameter).Select(item => item.Label).ToArray()
                : new string[0];

            output.AppendLine(StringTable.Get(1874157719));
            output.AppendLine(StringTable.Get(1874157708) + project.Name);

            // The project's settings type and its items' types are checked separately, so a
            // project can get both decimal lines.
            if (ContractFactory.IsDecimalType(project.Settings.GetSourceType()))
            {
                output.AppendLine(StringTable.Get(1874157697));
            }

            if (project.Items.Any(item => ContractFactory.IsDecimalType(item.Source.GetSourceType())))
            {
                output.AppendLine(StringTable.Get(1874157574));
            }

            output.AppendLine(StringTable.Get(1874165643));

            string methodName = ContractFactory.ToCamelCaseSegment(project.Name, false);
            string parameters = BuildParameterList(project.Items);

            // A locked project gets a signature without a return type. Otherwise the return type
            // comes from the project's Settings contract.
            if (project.IsLocked)
            {
                output.AppendLine(string.Format(StringTable.Get(1874165632), methodName, parameters, '{'));
            }
            else
            {
                output.AppendLine(string.Format(
                    StringTable.Get(1874165599),
                    methodName,
                    parameters,
                    ContractFactory.CreateMemberContract(project.Settings, NameStyle.ReturnValue).GetName(),
                    '{'));
            }

            List<Tuple<bool, ItemInfo>> arguments = project.Items.Select(item => new Tuple<bool, ItemInfo>(false, item)).ToList();

            output.AppendLine(string.Format(StringTable.Get(1874165616), '{'));

            // With no items, only the opening and closing lines of this block are written.
            if (arguments.Any())
            {
                arguments.ForEach(argument =>
                {
                    string label = argument.Item2.Label;
                    string value;

                    // An overload parameter's value is built from its raw label rather than its
                    // camel-cased parameter name.
                    if (isOverloaded && overloadNames.Contains(label))
                    {
                        value = StringTable.Get(1874159229) + label + StringTable.Get(1874124105);
                    }
                    else
                    {
                        value = (argument.Item1 ? StringTable.Get(1874159220) : string.Empty) + ContractFactory.ToCamelCaseSegment(label, false);
                    }

                    output.AppendLine(StringTable.Get(1874161611) + label + StringTable.Get(1874129550) + value + StringTable.Get(1874082313));
                });
            }

            output.AppendLine(string.Format(StringTable.Get(1874157796), '}'));

            string call;
            // With either flag set, the call text depends on IsLocked. Otherwise it depends on
            // whether the project has overload parameters.
            if (GetOwner().isEnabled || GetOwner().isCaseSensitive)
            {
                call = project.IsLocked ? StringTable.Get(1874165521) : StringTable.Get(1874165565);
            }
            else
            {
                call = isOverloaded ? StringTable.Get(1874165549) : StringTable.Get(1874165455);
            }

            // The overloaded path writes one extra line per overload name and ends the call
            // differently from the plain path.
            if (isOverloaded)
            {
                output.AppendLine(StringTable.Get(1874165501));
                output.AppendLine(StringTable.Get(1874165400));

                foreach (string name in overloadNames)
                {
                    output.AppendLine(StringTable.Get(1874165429) + name + StringTable.Get(1874187711) + name + StringTable.Get(1874154313));
                }

                output.AppendLine(StringTable.Get(1874165343) + call + StringTable.Get(1874165372) + project.Name + StringTable.Get(1874165268));
            }
            else
            {
                output.AppendLine(StringTable.Get(1874165343) + call + StringTable.Get(1874165372) + project.Name + StringTable.Get(1874165251));
            }

            output.AppendLine(StringTable.Get(1874153865));

            methods.Add(output.ToString());
        }

        return methods;
    }

    private static bool IsOverloadParameter(ItemInfo item)
    {
        // ToLower without arguments uses the current culture, and a null description throws here.
        return item.Source.GetDescription().ToLower() == StringTable.Get(1874159181);
    }

    /// <summary>
    /// Parameters keep item order. Hidden items get a default value appended, and visible items
    /// have none.
    /// </summary>
    private static string BuildParameterList(List<ItemInfo> items)
    {
        var parts = new List<string>();

        foreach (ItemInfo item in items)
        {
            string typeName = ContractFactory.CreateMemberContract(item.Source, NameStyle.Parameter).GetName();
            string name = ContractFactory.ToCamelCaseSegment(item.Label, false);

            if (item.IsHidden)
            {
                parts.Add(name + StringTable.Get(1874129550) + typeName + StringTable.Get(1874153741) + FormatDefault(item));
            }
            else
            {
                parts.Add(name + StringTable.Get(1874129550) + typeName);
            }
        }

        return string.Join(StringTable.Get(1874131710), parts);
    }

    /// <summary>
    /// Checks run in a fixed order: null, then bool, string and enum. Any other payload type falls
    /// back to SchemaWriterBase.FormatDefaultValue.
    /// </summary>
    private static string FormatDefault(ItemInfo item)
    {
        if (item.Payload == null)
        {
            return StringTable.Get(1874186234);
        }

        Type type = item.Payload.GetType();

        // The bool pattern is tested before the type checks, so a boxed bool never reaches the
        // fallback.
        if (item.Payload is bool flag)
        {
            return flag ? StringTable.Get(1874186716) : StringTable.Get(1874165304);
        }

        if (type == typeof(string))
        {
            return string.Format(StringTable.Get(1874159562), item.Payload);
        }

        if (type.IsEnum)
        {
            // An enum default is written as its type's declared name, a separator, and the
            // camel-cased member name from ToString.
            string enumName = ContractFactory.CreateContract(type, NameStyle.Declaration).GetName();
            string memberName = ContractFactory.ToCamelCaseSegment(item.Payload.ToString(), false);
            return enumName + StringTable.Get(1874128287) + memberName;
        }

        return SchemaWriterBase.FormatDefaultValue(item);
    }
}
