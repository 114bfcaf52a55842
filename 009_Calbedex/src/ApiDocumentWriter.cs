using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Emits generated client source from service and type descriptions; which sections appear is
/// decided by the DisplayOptions flags read at each step.
/// </summary>
internal sealed class ApiDocumentWriter : SchemaWriterBase
{
    private readonly DisplayOptions _config;
    private XmlResourceIndex _sectionIndex;

    /// <summary>
    /// The base writer is given the stream with false as its second argument; the options object is
    /// kept for every later write.
    /// </summary>
    public ApiDocumentWriter(DisplayOptions config, System.IO.Stream stream, XmlResourceIndex sectionIndex) : base(stream, false)
    {
        _config = config;
        CheckDuplicateNames = config.GetOptionTwelve();
        _sectionIndex = sectionIndex;
    }

    public override void Finish()
    {
        // When option six is set, the service body is never written (WriteService returns after
        // the header), so this line is skipped to keep the output consistent.
        if (!_config.GetOptionSix())
        {
            TextWriter.WriteLine(StringTable.kjf(1874155231));
        }
        TextWriter.WriteLine(StringTable.kjf(1874176086));
        base.Finish();
    }

    protected override void OnTypeReferenced(HashSet<string> names, string name, Type type, bool flag) { }

    /// <summary>
    /// Builds three variants of each service call (full, compact, extended) side by side in one
    /// pass over the services; options one, three and two later pick which of them reach the
    /// output.
    /// </summary>
    protected override void WriteService(string indent, IEnumerable<ProjectDetails> services, List<ConstructorSignature> constructors, HashSet<string> usings)
    {
        // Option six reduces the service section to a header with only the fixed imports, so the
        // passed usings are dropped.
        if (_config.GetOptionSix())
        {
            WriteHeader(null);
            return;
        }

        WriteHeader(usings);

        var output = new System.Text.StringBuilder();
        indent += StringTable.kjf(1874155213);
        if (_config.GetOptionTen())
        {
            output.AppendLine(StringTable.kjf(1874155200) + indent + StringTable.kjf(1874155243));
        }
        else
        {
            output.AppendLine(StringTable.kjf(1874155200) + indent + StringTable.kjf(1874155182));
        }
        output.AppendLine(StringTable.kjf(1874155079) + SchemaVersion.ToString() + StringTable.kjf(1874155109));

        var idName = StringTable.kjf(1874155036);
        // A shared instance field is declared only when there are two or more constructors; with
        // one constructor the calls use the default instance name directly.
        if (constructors.Count > 1)
        {
            idName = StringTable.kjf(1874155019);
            output.AppendLine(StringTable.kjf(1874155061) + idName + StringTable.kjf(1874072389));
        }

        WriteConstructors(output, indent, constructors, idName);

        var fullBlock = new System.Text.StringBuilder();
        var compactBlock = new System.Text.StringBuilder();
        var extendedBlock = new System.Text.StringBuilder();

        foreach (ProjectDetails service in services)
        {
            // A service with an owner is written as a single line into the main output and gets no
            // call blocks at all.
            if (service.Owner != null)
            {
                output.AppendLine(StringTable.kjf(1874154949) + service.Name + StringTable.kjf(1874154997) + service.Owner + StringTable.kjf(1874120541));
            }
            else
            {
                // A void return leaves returnSuffix empty, so no typed return wrapper is emitted
                // in the extended and compact forms.
                bool isVoid = service.Settings.rwu() == StringTable.kjf(1874154909);
                var returnSuffix = isVoid ? string.Empty : StringTable.kjf(1874072881) + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874170361);

                fullBlock.AppendLine();
                extendedBlock.AppendLine();

                // Section text is looked up by service name plus the count of items without a
                // description, so two services with the same name but different parameter counts
                // get different sections.
                if (_config.GetOptionThirteen() && _sectionIndex != null)
                {
                    int itemCount = service.Items.Count(item => item.Description == null);
                    var section = _sectionIndex.GetSectionText(service.Name, itemCount);
                    if (section != null)
                    {
                        if (_config.GetOptionTwo())
                        {
                            extendedBlock.Append(section);
                        }
                        if (_config.GetOptionOne())
                        {
                            fullBlock.Append(section);
                        }
                    }
                }

                var callArguments = new System.Text.StringBuilder();
                // Option four forces the active marker onto every service, even those not marked
                // active.
                var activeMarker = service.IsActive || _config.GetOptionFour() ? StringTable.kjf(1874154882) : string.Empty;

                fullBlock.Append(StringTable.kjf(1874154898) + activeMarker + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874120500) + service.Name + StringTable.kjf(1874086975));
                extendedBlock.Append(StringTable.kjf(1874154931) + activeMarker + StringTable.kjf(1874154845) + returnSuffix + StringTable.kjf(1874120500) + service.Name + StringTable.kjf(1874154834));
                compactBlock.Append(StringTable.kjf(1874154821) + activeMarker + StringTable.kjf(1874154868) + service.Name + StringTable.kjf(1874086975));

                bool first = true;
                foreach (ItemInfo item in service.Items)
                {
                    // Items that carry a description become separate lines in the main output, not
                    // parameters, and do not affect the comma separation below.
                    if (item.Description != null)
                    {
                        output.AppendLine(StringTable.kjf(1874154851) + item.Label + StringTable.kjf(1874074853) + service.Name + StringTable.kjf(1874154761) + item.Description + StringTable.kjf(1874120541));
                    }
                    else
                    {
                        // The first flag puts separators only between parameters; it stays true if
                        // every item has a description, and later checks depend on that.
                        if (!first)
                        {
                            fullBlock.Append(StringTable.kjf(1874131710));
                            compactBlock.Append(StringTable.kjf(1874131710));
                            extendedBlock.Append(StringTable.kjf(1874131710));
                        }

                        first = false;

                        fullBlock.Append(LabelExtensions.ToLabel(item.Source) + StringTable.kjf(1874120500) + item.Label);
                        compactBlock.Append(LabelExtensions.ToLabel(item.Source) + StringTable.kjf(1874120500) + item.Label);
                        extendedBlock.Append(LabelExtensions.ToLabel(item.Source) + StringTable.kjf(1874120500) + item.Label);
                        callArguments.Append(StringTable.kjf(1874154799) + (RequiresMarker(item) ? StringTable.kjf(1874154711) : string.Empty) + StringTable.kjf(1874154698) + item.Label + StringTable.kjf(1874154689) + item.Label + StringTable.kjf(1874119910));
                    }
                }

                // A deleted service gets one extra call argument and an extra parameter, with a
                // leading separator only when real parameters were already written.
                if (service.IsDeleted)
                {
                    callArguments.Append(StringTable.kjf(1874154743));
                    var deletedParameter = first ? StringTable.kjf(1874154670) : StringTable.kjf(1874154635);
                    fullBlock.Append(deletedParameter);
                    extendedBlock.Append(deletedParameter);
                    compactBlock.Append(deletedParameter);
                }

                fullBlock.AppendLine(StringTable.kjf(1874154579));
                extendedBlock.AppendLine(StringTable.kjf(1874154579));

                // Compact form always adds one more trailing parameter, so a separator is needed
                // whenever earlier parameters exist.
                if (!first || service.IsDeleted)
                {
                    compactBlock.Append(StringTable.kjf(1874131710));
                }
                compactBlock.AppendLine(StringTable.kjf(1874154567) + returnSuffix + StringTable.kjf(1874154512));

                // Active services emit a single fixed line instead of a call, so callArguments is
                // unused for them.
                if (service.IsActive)
                {
                    var activeLine = StringTable.kjf(1874154555) + service.Name + StringTable.kjf(1874154447);
                    fullBlock.AppendLine(activeLine);
                    extendedBlock.AppendLine(activeLine);
                    compactBlock.AppendLine(activeLine);
                }
                else
                {
                    // The call text is built with the instance name chosen above, so
                    // multi-constructor output routes through the shared field.
                    var call = string.Format(StringTable.kjf(1874154472), idName, service.Name, callArguments);
                    var awaitPrefix = _config.GetOptionNine() ? StringTable.kjf(1874154388) : string.Empty;

                    if (service.IsPublic)
                    {
                        fullBlock.AppendLine(StringTable.kjf(1874154368) + call + StringTable.kjf(1874154313));
                        extendedBlock.AppendLine(StringTable.kjf(1874154304) + awaitPrefix + call + StringTable.kjf(1874154313));
                        if (!isVoid)
                        {
                            fullBlock.AppendLine(StringTable.kjf(1874154302) + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874154284) + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874154185));
                            extendedBlock.AppendLine(StringTable.kjf(1874154302) + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874154284) + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874154185));
                        }
                    }
                    else
                    {
                        fullBlock.AppendLine(StringTable.kjf(1874154173) + call + StringTable.kjf(1874072389));
                        extendedBlock.AppendLine(StringTable.kjf(1874154173) + call + StringTable.kjf(1874072389));
                        fullBlock.AppendLine(StringTable.kjf(1874154149) + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874154056));
                        if (_config.GetOptionNine())
                        {
                            extendedBlock.AppendLine(StringTable.kjf(1874154102) + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874153998) + awaitPrefix + StringTable.kjf(1874153989));
                        }
                        else
                        {
                            extendedBlock.AppendLine(StringTable.kjf(1874154102) + LabelExtensions.ToLabel(service.Settings) + StringTable.kjf(1874154056));
                        }
                    }

                    compactBlock.AppendLine(StringTable.kjf(1874154173) + call + StringTable.kjf(1874072389));
                    compactBlock.AppendLine(StringTable.kjf(1874154037) + (service.IsPublic ? StringTable.kjf(1874153947) : string.Empty) + returnSuffix + StringTable.kjf(1874153935));
                }

                fullBlock.AppendLine(StringTable.kjf(1874153958));
                extendedBlock.AppendLine(StringTable.kjf(1874153958));
                compactBlock.AppendLine(StringTable.kjf(1874153958));
            }
        }

        // Block order in the output is full, compact, extended, whatever order the options were
        // enabled in.
        if (_config.GetOptionOne())
        {
            output.Append(fullBlock.ToString());
        }
        if (_config.GetOptionThree())
        {
            output.AppendLine(compactBlock.ToString());
        }
        if (_config.GetOptionTwo())
        {
            output.AppendLine(extendedBlock.ToString());
        }

        output.AppendLine(StringTable.kjf(1874153884));
        TextWriter.WriteLine(output);
        TextWriter.WriteLine(StringTable.kjf(1874153865));
        TextWriter.WriteLine(StringTable.kjf(1874153856));
    }

    /// <summary>
    /// Parameters of a categorised type, or with either of the two flags set, never get the marker;
    /// otherwise two specific labels are also excluded.
    /// </summary>
    private static bool RequiresMarker(ItemInfo item)
    {
        if (item.Source.rwn != default(TypeCategory) || item.Source.rwm || item.Source.rwk)
        {
            return false;
        }

        return LabelExtensions.ToLabel(item.Source) != StringTable.kjf(1874153889)
            && LabelExtensions.ToLabel(item.Source) != StringTable.kjf(1874153812);
    }

    private static string GetInstanceName(int index)
    {
        // Index 0 and below map to the base instance name; index 1 gives a name formatted with 2,
        // so numbering starts at 2 for the second constructor.
        if (index <= 0)
        {
            return StringTable.kjf(1874155036);
        }

        return string.Format(StringTable.kjf(1874153797), index + 1);
    }

    private void WriteConstructors(System.Text.StringBuilder output, string indent, List<ConstructorSignature> constructors, string idName)
    {
        var fields = BuildFieldDeclarations(constructors);
        var instances = BuildInstances(constructors);
        var constructorText = BuildConstructors(indent, constructors, idName);
        // The order is fields, then constructors, then a closing line, a blank line and the
        // instance blocks; the generated text depends on this order.
        output.AppendLine(fields).Append(constructorText).AppendLine(StringTable.kjf(1874153841)).AppendLine().Append(instances);
    }

    private string BuildConstructors(string indent, List<ConstructorSignature> constructors, string idName)
    {
        var assignments = new System.Text.StringBuilder();
        var result = new System.Text.StringBuilder();
        bool hasMultiple = constructors.Count > 1;

        for (int i = 0; i < constructors.Count; i++)
        {
            ConstructorSignature constructor = constructors[i];
            result.Append(StringTable.kjf(1874154898) + indent + StringTable.kjf(1874086975));
            // Assignments are reset for each constructor so each body holds only its own parameter
            // assignments.
            assignments.Clear();

            bool first = true;
            foreach (ItemInfo parameter in constructor.Items)
            {
                if (!first)
                {
                    result.Append(StringTable.kjf(1874131710));
                }

                first = false;
                result.Append(LabelExtensions.ToLabel(parameter.Source) + StringTable.kjf(1874120500) + parameter.Label);
                assignments.AppendLine(StringTable.kjf(1874153752) + parameter.Label + StringTable.kjf(1874153741) + parameter.Label + StringTable.kjf(1874072389));
            }

            if (!first)
            {
                result.Append(StringTable.kjf(1874131710));
            }

            // The trailing constructor parameter is chosen by priority: option eleven, then custom
            // text one, then option nine, then a default pair of lines.
            if (_config.GetOptionEleven())
            {
                result.AppendLine(StringTable.kjf(1874153731));
            }
            else if (!string.IsNullOrEmpty(_config.GetTextOne()))
            {
                result.AppendLine(StringTable.kjf(1874153703) + _config.GetTextOne() + StringTable.kjf(1874153657));
            }
            else if (_config.GetOptionNine())
            {
                result.AppendLine(StringTable.kjf(1874153644));
                assignments.AppendLine(StringTable.kjf(1874153573));
            }
            else
            {
                result.AppendLine(StringTable.kjf(1874153474)).AppendLine(StringTable.kjf(1874161622));
            }

            if (hasMultiple)
            {
                var instanceName = GetInstanceName(i);
                assignments.AppendLine(StringTable.kjf(1874161611) + idName + StringTable.kjf(1874153741) + instanceName + StringTable.kjf(1874072389));
            }

            result.Append(assignments).AppendLine(StringTable.kjf(1874153958)).AppendLine();
        }

        return result.ToString();
    }

    private string BuildFieldDeclarations(List<ConstructorSignature> constructors)
    {
        // Fields are de-duplicated by type and label, so a parameter shared by several
        // constructors is declared once; the same label with a different type yields two fields.
        var written = new HashSet<(Type, string)>();
        var result = new System.Text.StringBuilder();

        foreach (ItemInfo parameter in constructors.SelectMany(constructor => constructor.Items))
        {
            var key = (parameter.Source.rws(), parameter.Label);
            if (!written.Contains(key))
            {
                result.AppendLine(StringTable.kjf(1874161601) + LabelExtensions.ToLabel(parameter.Source) + StringTable.kjf(1874161646) + parameter.Label + StringTable.kjf(1874072389));
                written.Add(key);
            }
        }

        if (_config.GetOptionNine())
        {
            result.AppendLine(StringTable.kjf(1874161637));
        }

        return result.ToString();
    }

    private static string BuildInstances(List<ConstructorSignature> constructors)
    {
        var result = new System.Text.StringBuilder();

        for (int i = 0; i < constructors.Count; i++)
        {
            var instanceName = GetInstanceName(i);
            result.AppendLine(StringTable.kjf(1874161588) + instanceName + StringTable.kjf(1874161490)).AppendLine(StringTable.kjf(1874161534)).AppendLine(StringTable.kjf(1874161524));

            foreach (ItemInfo parameter in constructors[i].Items)
            {
                var marker = RequiresMarker(parameter) ? StringTable.kjf(1874154711) : string.Empty;
                result.AppendLine().AppendLine(StringTable.kjf(1874161459) + marker + StringTable.kjf(1874154698) + parameter.Label + StringTable.kjf(1874161371) + parameter.Label + StringTable.kjf(1874154313));
            }

            result.AppendLine(StringTable.kjf(1874161360)).AppendLine(StringTable.kjf(1874153958)).AppendLine();
        }

        return result.ToString();
    }

    public override void WriteType(Type type)
    {
        // Option five turns off all enum output.
        if (_config.GetOptionFive())
        {
            return;
        }

        // Types whose namespace starts with any entry of text three are skipped. The same list is
        // added as imports in WriteHeader, so these types are expected to come from there.
        if (!string.IsNullOrWhiteSpace(_config.GetTextThree())
            && _config.GetTextThree().Split(new[] { StringTable.kjf(1874170715) }, StringSplitOptions.None).Any(ns => type.Namespace.StartsWith(ns)))
        {
            return;
        }

        TextWriter.WriteLine(StringTable.kjf(1874161404));
        TextWriter.WriteLine(StringTable.kjf(1874161231) + GetTypeName(type) + StringTable.kjf(1874161275));

        foreach (MemberInfo member in type.GetMembers(BindingFlags.Static | BindingFlags.Public))
        {
            // Each public static member of an enum type is a value, converted to the enumeration's
            // underlying type.
            object value = Convert.ChangeType(Enum.Parse(type, member.Name), Enum.GetUnderlyingType(type));
            TextWriter.WriteLine(StringTable.kjf(1874161265) + member.Name + StringTable.kjf(1874153741) + value.ToString() + StringTable.kjf(1874082313));
        }

        TextWriter.WriteLine(StringTable.kjf(1874161256));
    }

    public override void WriteType(Type type, Dictionary<string, string> typeMappings = null)
    {
        // Stream is never emitted as a generated class.
        if (type == typeof(System.IO.Stream))
        {
            return;
        }

        if (_config.GetOptionSeven())
        {
            return;
        }

        if (!string.IsNullOrWhiteSpace(_config.GetTextThree())
            && _config.GetTextThree().Split(new[] { StringTable.kjf(1874170715) }, StringSplitOptions.None).Any(ns => type.Namespace.StartsWith(ns)))
        {
            return;
        }

        var typeName = GetMappedTypeName(type, typeMappings);
        TextWriter.WriteLine(StringTable.kjf(1874161404));
        TextWriter.WriteLine(StringTable.kjf(1874155200) + typeName + StringTable.kjf(1874161275));

        foreach (ItemInfo member in CollectMembers(type, typeMappings, new HashSet<string>()))
        {
            // Disabled members that have a description are written as a single described line and
            // skip the remaining handling.
            if (member.Description != null && !member.IsEnabled)
            {
                TextWriter.WriteLine(StringTable.kjf(1874161182) + LabelExtensions.ToLabel(member.Source) + StringTable.kjf(1874120500) + member.Label + StringTable.kjf(1874161160) + member.Description);
                continue;
            }

            if (member.Source.rwn == TypeCategory.Method)
            {
                TextWriter.WriteLine(StringTable.kjf(1874161199) + LabelExtensions.ToLabel(member.Source) + StringTable.kjf(1874120500) + member.Label + StringTable.kjf(1874161117));
            }
            else
            {
                // Enabled members are made invisible before the visibility check, so they always
                // get the extra hidden-member line as well.
                if (member.IsEnabled)
                {
                    member.IsVisible = false;
                    TextWriter.WriteLine(StringTable.kjf(1874161088) + member.Description + StringTable.kjf(1874161132));
                    TextWriter.WriteLine(StringTable.kjf(1874161052) + member.Description + StringTable.kjf(1874160965));
                }

                if (!member.IsVisible)
                {
                    TextWriter.WriteLine(StringTable.kjf(1874161019));
                }

                TextWriter.WriteLine(StringTable.kjf(1874154898) + LabelExtensions.ToLabel(member.Source) + StringTable.kjf(1874120500) + member.Label + (_config.GetOptionEight() ? StringTable.kjf(1874160914) : StringTable.kjf(1874072389)));
            }
        }

        TextWriter.WriteLine(StringTable.kjf(1874161256));
    }

    private void WriteHeader(HashSet<string> usings)
    {
        var header = new System.Text.StringBuilder();
        // The header holds the current local time, so two runs never produce identical output.
        header.AppendLine(StringTable.kjf(1874160957) + DateTime.Now.ToString(StringTable.kjf(1874160937)) + StringTable.kjf(1874160847) + _config.GetTextFour() + StringTable.kjf(1874120541));

        var imports = new List<string>
        {
            StringTable.kjf(1874160834),
            StringTable.kjf(1874160885),
            StringTable.kjf(1874160788),
            StringTable.kjf(1874160817)
        };

        if (_config.GetOptionTwo())
        {
            imports.Add(StringTable.kjf(1874160731));
        }
        if (_config.GetOptionNine())
        {
            imports.Add(StringTable.kjf(1874160766));
        }

        imports.Add(StringTable.kjf(1874160744));
        imports.Add(StringTable.kjf(1874160657));
        imports.Add(StringTable.kjf(1874160691));
        imports.Add(StringTable.kjf(1874160597));

        if (!string.IsNullOrWhiteSpace(_config.GetTextThree()))
        {
            var extraImports = _config.GetTextThree().Split(new[] { StringTable.kjf(1874170715) }, StringSplitOptions.None).ToList();
            imports.AddRange(extraImports);
        }

        if (usings != null)
        {
            imports.AddRange(usings);
        }

        // Distinct removes repeated imports between the fixed list, the options-driven ones, text
        // three and the given usings, keeping the first occurrence's position.
        foreach (var import in imports.Distinct())
        {
            header.AppendLine(StringTable.kjf(1874160638) + import + StringTable.kjf(1874072389));
        }

        // An empty text two falls back to a fixed default title.
        var title = string.IsNullOrEmpty(_config.GetTextTwo()) ? StringTable.kjf(1874160625) : _config.GetTextTwo();
        header.AppendLine(StringTable.kjf(1874160609) + title + StringTable.kjf(1874160527));
        TextWriter.Write(header);
    }
}
