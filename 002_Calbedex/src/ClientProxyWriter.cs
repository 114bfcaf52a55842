/*
 * Turns reflected types and exported members into generated client proxy text and writes it to the
 * underlying writer `evr`. The writer is built from a FlagSettings object, and nearly every branch
 * depends on its flags and text settings. WriteNamespace does most of the work: it writes a
 * header, then builds the main block in several StringBuilders and writes it in one call.
 * WriteEnum and WriteClass each write one declaration per reflected type. Types whose namespace
 * begins with an entry of text setting three are skipped. Close writes the closing lines before
 * handing off to the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

internal sealed class ClientProxyWriter : ItemDescriber
{
    /// <summary>
    /// Read by every write method to choose what is emitted, so the same instance controls the
    /// header, the namespace block, the per-type output and the closing lines.
    /// </summary>
    private readonly FlagSettings flagSettings;

    public ClientProxyWriter(FlagSettings opts, Stream stream)
        : base(stream, false)
    {
        flagSettings = opts;
        // `evo` is taken from flag twelve once at construction, so changing the settings later
        // does not change it.
        evo = opts.GetFlagTwelve();
    }

    public override void Close()
    {
        // This line pairs with WriteNamespace: with flag six set, that method writes only the
        // header, and this extra line is left out as well.
        if (!flagSettings.GetFlagSix())
        {
            evr.WriteLine(StringResolver.ResolveString(-1736957426));
        }

        evr.WriteLine(StringResolver.ResolveString(-1736912762));

        base.Close();
    }

    /// <summary>
    /// Overridden with an empty body, so type-reference calls add nothing to the output stream.
    /// </summary>
    protected override void WriteTypeReference(HashSet<string> childTypes, string pathToKnownTypes, Type type, bool help)
    {
    }

    protected override void WriteNamespace(string rootNodeName, IEnumerable<ExportOptionsRecord> nodes, List<ReportItem> knownTypes, HashSet<string> addedTypes)
    {
        // With flag six set, the header is written with a null type set and no namespace body. As
        // a result, WriteHeader lists only the fixed and configured namespace keys.
        if (flagSettings.GetFlagSix())
        {
            WriteHeader(null);
        } else
        {
            WriteHeader(addedTypes);
            var output = new StringBuilder();
            // The suffix is added to rootNodeName here, before any use, so every later fragment
            // built from rootNodeName carries it.
            rootNodeName = rootNodeName + StringResolver.ResolveString(-1736957416);
            if (flagSettings.GetFlagTen())
            {
                output.AppendLine(StringResolver.ResolveString(-1736957331) + rootNodeName + StringResolver.ResolveString(-1736957318));
            } else
            {
                output.AppendLine(StringResolver.ResolveString(-1736957331) + rootNodeName + StringResolver.ResolveString(-1736957505));
            }
            // A parameter or known type passes this filter only if its `jnw` has the default `ken`
            // value, `kem` and `kek` are both false, and its formatted label differs from both
            // resolved strings. Passing items get an extra fragment in the code lines.
            Func<ReportItem, bool> knownTypeFilter = knownType => knownType.jnw.ken == default(ake)
                && !knownType.jnw.kem
                && !knownType.jnw.kek
                && LabelFormatter.FormatLabel(knownType.jnw) != StringResolver.ResolveString(-1736957232)
                && LabelFormatter.FormatLabel(knownType.jnw) != StringResolver.ResolveString(-1736957403);

            // `first` inserts the separator only between entries. It is reused later for each
            // node's parameter list.
            bool first = true;
            // Four builders are filled in one pass over knownTypes: output, the known-types list,
            // a type-cache block, and a code block. They are joined in a fixed order after the
            // loop.
            var knownTypesBuilder = new StringBuilder(StringResolver.ResolveString(-1736957546) + rootNodeName + StringResolver.ResolveString(-1736847158));
            var typeCacheBuilder = new StringBuilder();
            var codeBuilder = new StringBuilder(StringResolver.ResolveString(-1736957466));
            foreach (var knownType in knownTypes)
            {
                if (!first)
                {
                    knownTypesBuilder.Append(StringResolver.ResolveString(-1736837719));
                }
                first = false;
                // For each known type, one line goes straight into output, one entry is added to
                // the list, and one line each is added to the cache and the code blocks. All of
                // them use the type's `jnv` name.
                output.AppendLine(StringResolver.ResolveString(-1736957573) + LabelFormatter.FormatLabel(knownType.jnw) + StringResolver.ResolveString(-1736957626) + knownType.jnv + StringResolver.ResolveString(-1736898759));
                knownTypesBuilder.Append(LabelFormatter.FormatLabel(knownType.jnw) + StringResolver.ResolveString(-1736853839) + knownType.jnv);
                typeCacheBuilder.AppendLine(StringResolver.ResolveString(-1736957601) + knownType.jnv + StringResolver.ResolveString(-1736957388) + knownType.jnv + StringResolver.ResolveString(-1736898759));
                codeBuilder.AppendLine(StringResolver.ResolveString(-1736957614) + (knownTypeFilter(knownType) ? StringResolver.ResolveString(-1736957765) : string.Empty) +
                    StringResolver.ResolveString(-1736957816) + knownType.jnv + StringResolver.ResolveString(-1736957823) + knownType.jnv + StringResolver.ResolveString(-1736957804));
            }
            // When at least one known type was listed, a separator is also added after the last
            // entry, ahead of the tail fragment chosen below.
            if (!first)
            {
                knownTypesBuilder.Append(StringResolver.ResolveString(-1736837719));
            }
            // Only one tail is used, in this priority: flag eleven, then a non-empty text setting
            // one, then flag nine, then the default. Only the flag-nine branch also adds lines to
            // output and to the type cache.
            if (flagSettings.GetFlagEleven())
            {
                knownTypesBuilder.AppendLine(StringResolver.ResolveString(-1736957715));
            }
            else if (!string.IsNullOrEmpty(flagSettings.GetTextOne()))
            {
                knownTypesBuilder.AppendLine(StringResolver.ResolveString(-1736957903) + flagSettings.GetTextOne() + StringResolver.ResolveString(-1736957849));
            }
            else if (flagSettings.GetFlagNine())
            {
                output.AppendLine(StringResolver.ResolveString(-1736957836));
                knownTypesBuilder.AppendLine(StringResolver.ResolveString(-1736953947));
                typeCacheBuilder.AppendLine(StringResolver.ResolveString(-1736953860));
            } else
            {
                knownTypesBuilder.AppendLine(StringResolver.ResolveString(-1736953889));
            }
            // The type-cache lines go after the chosen tail and before the closing fragment, so
            // the whole cache sits inside the known-types block.
            knownTypesBuilder.Append(typeCacheBuilder.ToString());
            knownTypesBuilder.AppendLine(StringResolver.ResolveString(-1736954097));

            // The known-types and code blocks are added to output only after its header line built
            // from `evq`. The code block gets its closing fragment just before it is appended.
            output.AppendLine(StringResolver.ResolveString(-1736954111) + evq.ToString() + StringResolver.ResolveString(-1736954013));
            output.AppendLine(knownTypesBuilder.ToString());
            codeBuilder.AppendLine(StringResolver.ResolveString(-1736953996));
            output.AppendLine(codeBuilder.ToString());

            var typeReferenceBuilder = new StringBuilder();
            var decoratedNodes = new StringBuilder();
            var typedNodes = new StringBuilder();
            // Each node goes to one of two paths. A node with a non-null `div` becomes a single
            // output line and adds nothing to the three per-node builders.
            foreach (var node in nodes)
            {
                if (node.div != null)
                {
                    output.AppendLine(StringResolver.ResolveString(-1736954020) + node.Title + StringResolver.ResolveString(-1736954196) + node.div + StringResolver.ResolveString(-1736853736));
                }
                else
                {
                    // A node counts as returning nothing when its settings type name equals the
                    // resolved string. In that case returnType is empty and the return fragments
                    // below carry no type.
                    bool returnsVoid = node.Settings.GetTypeName() == StringResolver.ResolveString(-1736954188);
                    string returnType = returnsVoid ? string.Empty :
                        StringResolver.ResolveString(-1736894139) + LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736906323);

                    // A blank line is added before each node in the type-reference and typed
                    // builders only, not in decoratedNodes.
                    typeReferenceBuilder.AppendLine();
                    typedNodes.AppendLine();
                    // Parameters flagged `joa` are joined into one definition line, which is
                    // written before the node's signature in both of these builders.
                    if (node.dir.Any(x => x.joa))
                    {
                        var declarationParameterLambdas = node.dir.Where(x => x.joa)
                            .Select(parameter => parameter.jnv + StringResolver.ResolveString(-1736957388) + ItemDescriber.Format(parameter));
                        string lambdaDefinition = StringResolver.ResolveString(-1736954225) + string.Join(StringResolver.ResolveString(-1736837719), declarationParameterLambdas);
                        typeReferenceBuilder.AppendLine(lambdaDefinition);
                        typedNodes.AppendLine(lambdaDefinition);
                    }

                    var parameterBuilder = new StringBuilder();
                    // The three builders start the node's signature in their own forms. The same
                    // fragment is inserted when the node is visible or flag four is set.
                    typeReferenceBuilder.Append(StringResolver.ResolveString(-1736957546) + (node.IsVisible || flagSettings.GetFlagFour() ? StringResolver.ResolveString(-1736954219) : string.Empty) +
                        LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736853839) + node.Title + StringResolver.ResolveString(-1736847158));

                    typedNodes.Append(StringResolver.ResolveString(-1736954140) + (node.IsVisible || flagSettings.GetFlagFour() ? StringResolver.ResolveString(-1736954219) : string.Empty) +
                        StringResolver.ResolveString(-1736954126) + returnType + StringResolver.ResolveString(-1736853839) + node.Title + StringResolver.ResolveString(-1736954171));

                    decoratedNodes.Append(StringResolver.ResolveString(-1736954150) + (node.IsVisible || flagSettings.GetFlagFour() ? StringResolver.ResolveString(-1736954219) : string.Empty) +
                        StringResolver.ResolveString(-1736954325) + node.Title + StringResolver.ResolveString(-1736847158));
                    // Reset for each node, so the separator logic for this node's parameter list
                    // starts fresh.
                    first = true;
                    foreach (var parameter in node.dir)
                    {
                        // A parameter with a non-null `jnx` is written as its own output line. It
                        // does not appear in any signature, and it does not clear `first`.
                        if (parameter.jnx != null)
                        {
                            output.AppendLine(StringResolver.ResolveString(-1736954316) + parameter.jnv + StringResolver.ResolveString(-1736896296) + node.Title +
                                StringResolver.ResolveString(-1736954338) + parameter.jnx + StringResolver.ResolveString(-1736853736));
                        }
                        else
                        {
                            if (!first)
                            {
                                typeReferenceBuilder.Append(StringResolver.ResolveString(-1736837719));
                                decoratedNodes.Append(StringResolver.ResolveString(-1736837719));
                                typedNodes.Append(StringResolver.ResolveString(-1736837719));
                            }
                            first = false;
                            var type = parameter.jnw;
                            LabelFormatter.FormatLabel(type);
                            typeReferenceBuilder.Append(LabelFormatter.FormatLabel(type) + StringResolver.ResolveString(-1736853839) + parameter.jnv);
                            decoratedNodes.Append(LabelFormatter.FormatLabel(type) + StringResolver.ResolveString(-1736853839) + parameter.jnv);
                            typedNodes.Append(LabelFormatter.FormatLabel(type) + StringResolver.ResolveString(-1736853839) + parameter.jnv);
                            // parameterBuilder collects one fragment for every listed parameter.
                            // It is only used for nodes that are not visible, where it is appended
                            // to selfDeclaration.
                            parameterBuilder.Append(StringResolver.ResolveString(-1736954272) + (knownTypeFilter(parameter) ? StringResolver.ResolveString(-1736957765) : string.Empty) +
                                StringResolver.ResolveString(-1736957816) + parameter.jnv + StringResolver.ResolveString(-1736954296) + parameter.jnv + StringResolver.ResolveString(-1736854329));
                        }
                    }
                    if (node.IncludeLinks)
                    {
                        parameterBuilder.Append(StringResolver.ResolveString(-1736954302));
                        // `first` is still true when no parameter was listed. The link fragment
                        // then takes the form without a leading separator. For example, a node
                        // with zero listed parameters gets the first form, and a node with two
                        // gets the second.
                        string linkParameter = first ? StringResolver.ResolveString(-1736954469) : StringResolver.ResolveString(-1736954442);
                        typeReferenceBuilder.Append(linkParameter);
                        typedNodes.Append(linkParameter);
                        decoratedNodes.Append(linkParameter);
                    }
                    typeReferenceBuilder.AppendLine(StringResolver.ResolveString(-1736954370));
                    typedNodes.AppendLine(StringResolver.ResolveString(-1736954370));

                    // decoratedNodes adds its own separator before the return fragment only when
                    // something is already in its parameter list.
                    if (!first || node.IncludeLinks)
                    {
                        decoratedNodes.Append(StringResolver.ResolveString(-1736837719));
                    }
                    decoratedNodes.AppendLine(StringResolver.ResolveString(-1736954382) + returnType + StringResolver.ResolveString(-1736954567));

                    // Visible nodes get the same short declaration in all three builders. Other
                    // nodes get the longer self declaration, which includes the parameter
                    // fragments.
                    if (node.IsVisible)
                    {
                        string declaration = StringResolver.ResolveString(-1736954618) + node.Title + StringResolver.ResolveString(-1736954502);
                        typeReferenceBuilder.AppendLine(declaration);
                        typedNodes.AppendLine(declaration);
                        decoratedNodes.AppendLine(declaration);
                    }
                    else
                    {
                        string selfDeclaration = StringResolver.ResolveString(-1736954543) + node.Title + StringResolver.ResolveString(-1736954692) +
                            parameterBuilder.ToString();
                        // caseType stays empty unless flag nine is set. It is added to the locked
                        // typed line and to the flag-nine typed return line.
                        string caseType = flagSettings.GetFlagNine() ? StringResolver.ResolveString(-1736954699) : string.Empty;
                        // A locked node writes its self declaration with different framing. A
                        // return line is added only when the node has a return type. An unlocked
                        // node always writes a return line in both builders.
                        if (node.IsLocked)
                        {
                            typeReferenceBuilder.AppendLine(StringResolver.ResolveString(-1736954751) + selfDeclaration + StringResolver.ResolveString(-1736957804));
                            typedNodes.AppendLine(StringResolver.ResolveString(-1736954680) + caseType + selfDeclaration + StringResolver.ResolveString(-1736957804));
                            if (!returnsVoid)
                            {
                                typeReferenceBuilder.AppendLine(StringResolver.ResolveString(-1736954870) + LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736954860) +
                                    LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736954761));
                                typedNodes.AppendLine(StringResolver.ResolveString(-1736954870) + LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736954860) +
                                    LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736954761));
                            }
                        }
                        else
                        {
                            typeReferenceBuilder.AppendLine(StringResolver.ResolveString(-1736954997) + selfDeclaration + StringResolver.ResolveString(-1736898759));
                            typedNodes.AppendLine(StringResolver.ResolveString(-1736954997) + selfDeclaration + StringResolver.ResolveString(-1736898759));
                            typeReferenceBuilder.AppendLine(StringResolver.ResolveString(-1736954989) + LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736954896));
                            if (flagSettings.GetFlagNine())
                            {
                                typedNodes.AppendLine(StringResolver.ResolveString(-1736954942) + LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736955078) +
                                    caseType + StringResolver.ResolveString(-1736955085));
                            } else
                            {
                                typedNodes.AppendLine(StringResolver.ResolveString(-1736954942) + LabelFormatter.FormatLabel(node.Settings) + StringResolver.ResolveString(-1736954896));
                            }
                        }
                        decoratedNodes.AppendLine(StringResolver.ResolveString(-1736954997) + selfDeclaration + StringResolver.ResolveString(-1736898759));
                        // decoratedNodes always uses the unlocked framing, and adds an extra
                        // fragment before the return type when the node is locked.
                        decoratedNodes.AppendLine(StringResolver.ResolveString(-1736955133) + (node.IsLocked ? StringResolver.ResolveString(-1736955035) : string.Empty) +
                            returnType + StringResolver.ResolveString(-1736955015));
                    }

                    // Each builder closes the node here, whichever branch ran, so every node that
                    // is not a `div` node forms one complete block in each builder.
                    typeReferenceBuilder.AppendLine(StringResolver.ResolveString(-1736954097));
                    typedNodes.AppendLine(StringResolver.ResolveString(-1736954097));
                    decoratedNodes.AppendLine(StringResolver.ResolveString(-1736954097));
                }
            }
            // Flags one, three and two each add one of the three blocks, in that order. Several
            // can be on at once. The type-reference block is added without an extra line break.
            if (flagSettings.GetFlagOne())
            {
                output.Append(typeReferenceBuilder.ToString());
            }
            if (flagSettings.GetFlagThree())
            {
                output.AppendLine(decoratedNodes.ToString());
            }
            if (flagSettings.GetFlagTwo())
            {
                output.AppendLine(typedNodes.ToString());
            }
            output.AppendLine(StringResolver.ResolveString(-1736955054));

            // Nothing from the namespace body reaches the writer until all nodes are processed.
            // The body is then written with one call, followed by two fixed lines.
            evr.WriteLine(output.ToString());
            evr.WriteLine(StringResolver.ResolveString(-1736955203));
            evr.WriteLine(StringResolver.ResolveString(-1736955210));
        }
    }

    public override void WriteEnum(Type type)
    {
        // Flag five turns off all enum output.
        if (flagSettings.GetFlagFive()) return;
        // The setting is split on a resolved separator with empty entries kept. An empty entry,
        // such as one left by a trailing separator, matches every namespace, because StartsWith
        // with an empty string is true.
        if (!string.IsNullOrWhiteSpace(flagSettings.GetTextThree()) &&
            flagSettings.GetTextThree().Split(new[] { StringResolver.ResolveString(-1736905741) }, StringSplitOptions.None)
                .Any(ns => type.Namespace.StartsWith(ns))) return;

        evr.WriteLine(StringResolver.ResolveString(-1736955243));
        evr.WriteLine(StringResolver.ResolveString(-1736955382) + GetEnumTypeName(type) + StringResolver.ResolveString(-1736955370));
        foreach (var item in type.GetMembers(
            BindingFlags.Public | BindingFlags.Static))
        {
            // Each public static member is read back as an enum value and converted to the
            // enumeration's underlying type.
            object value = Convert.ChangeType(Enum.Parse(type, item.Name), Enum.GetUnderlyingType(type));
            // For example, a member named `Red` whose numeric value is 2 is written as `Red`, then
            // 2, between the resolved fragments.
            evr.WriteLine(StringResolver.ResolveString(-1736955288) + item.Name + StringResolver.ResolveString(-1736957388) + value + StringResolver.ResolveString(-1736868622));
        }

        evr.WriteLine(StringResolver.ResolveString(-1736955295));
    }

    public override void WriteClass(Type type, Dictionary<string, string> subTypes = null)
    {
        // Stream itself is never written as a class, whatever the flags are.
        if (type == typeof(Stream)) return;
        if (flagSettings.GetFlagSeven()) return;
        if (!string.IsNullOrWhiteSpace(flagSettings.GetTextThree()) &&
            flagSettings.GetTextThree().Split(new[] { StringResolver.ResolveString(-1736905741) }, StringSplitOptions.None)
                .Any(ns => type.Namespace.StartsWith(ns))) return;
        // The name is computed once, from the type and the optional subTypes map, and used for the
        // opening line.
        string scopeObject = GetClassTypeName(type, subTypes);

        evr.WriteLine(StringResolver.ResolveString(-1736955243));
        evr.WriteLine(StringResolver.ResolveString(-1736957331) + scopeObject + StringResolver.ResolveString(-1736955370));

        // The empty set starts each class with no member names recorded by GetClassMembers.
        foreach (var mammaryPrimitive in GetClassMembers(type, subTypes,
            new HashSet<string>()))
        {
            // A member with a non-null `jnx` and `jnz` false is written as one line containing its
            // label, name and `jnx`, and no other member lines follow for it.
            if (mammaryPrimitive.jnx != null && !mammaryPrimitive.jnz)
            {
                evr.WriteLine(StringResolver.ResolveString(-1736955269) + LabelFormatter.FormatLabel(mammaryPrimitive.jnw) + StringResolver.ResolveString(-1736853839) +
                    mammaryPrimitive.jnv + StringResolver.ResolveString(-1736955327) + mammaryPrimitive.jnx);
                continue;
            }
            // Members whose `jnw` kind is CustomSerializer get one dedicated line. The `jnz` and
            // `jny` handling below applies only to other members.
            if (mammaryPrimitive.jnw.ken == ake.CustomSerializer)
            {
                evr.WriteLine(StringResolver.ResolveString(-1736955478) + LabelFormatter.FormatLabel(mammaryPrimitive.jnw) + StringResolver.ResolveString(-1736853839) +
                    mammaryPrimitive.jnv + StringResolver.ResolveString(-1736955468));
            }
            else
            {
                // A `jnz` member first writes two lines built from its `jnx`, then the usual
                // declaration.
                if (mammaryPrimitive.jnz)
                {
                    var jsMammaryPrimitive = mammaryPrimitive;
                    jsMammaryPrimitive.jny = false;
                    evr.WriteLine(StringResolver.ResolveString(-1736955495) + mammaryPrimitive.jnx + StringResolver.ResolveString(-1736955419));
                    evr.WriteLine(StringResolver.ResolveString(-1736955403) + mammaryPrimitive.jnx + StringResolver.ResolveString(-1736955620));
                }
                // Members with `jny` false get an extra line in front of their declaration.
                if (!mammaryPrimitive.jny)
                {
                    evr.WriteLine(StringResolver.ResolveString(-1736955626));
                }
                // Flag eight picks which of two endings follows the member name.
                evr.WriteLine(StringResolver.ResolveString(-1736957546) + LabelFormatter.FormatLabel(mammaryPrimitive.jnw) + StringResolver.ResolveString(-1736853839) + mammaryPrimitive.jnv +
                    (flagSettings.GetFlagEight() ? StringResolver.ResolveString(-1736955569) : StringResolver.ResolveString(-1736898759)));
            }
        }
        evr.WriteLine(StringResolver.ResolveString(-1736955295));
    }

    private void WriteHeader(HashSet<string> addedTypes)
    {
        var versionText = new StringBuilder();
        // The first header line combines the current local time, in a resolved format, with text
        // setting four.
        versionText.AppendLine(string.Concat(StringResolver.ResolveString(-1736955564), DateTime.Now.ToString(StringResolver.ResolveString(-1736955744)),
            StringResolver.ResolveString(-1736955766), flagSettings.GetTextFour(), StringResolver.ResolveString(-1736853736)));

        // The key list is built in a fixed order. It has four fixed keys, one optional key each
        // for flags two and nine, four more fixed keys, then the configured namespaces, then
        // addedTypes when it is not null.
        var additionalKeys = new List<string>
        {
            StringResolver.ResolveString(-1736955745),
            StringResolver.ResolveString(-1736955668),
            StringResolver.ResolveString(-1736955699),
            StringResolver.ResolveString(-1736955864)
        };
        if (flagSettings.GetFlagTwo())
        {
            additionalKeys.Add(StringResolver.ResolveString(-1736955850));
        }
        if (flagSettings.GetFlagNine())
        {
            additionalKeys.Add(StringResolver.ResolveString(-1736955877));
        }
        additionalKeys.Add(StringResolver.ResolveString(-1736955807));
        additionalKeys.Add(StringResolver.ResolveString(-1736955832));
        additionalKeys.Add(StringResolver.ResolveString(-1736960082));
        additionalKeys.Add(StringResolver.ResolveString(-1736960116));

        if (!string.IsNullOrWhiteSpace(flagSettings.GetTextThree()))
        {
            var serverNameSpaces = flagSettings.GetTextThree().Split(new[] { StringResolver.ResolveString(-1736905741) }, StringSplitOptions.None).ToList();
            additionalKeys.AddRange(serverNameSpaces);
        }
        if (addedTypes != null)
        {
            additionalKeys.AddRange(addedTypes);
        }
        // Distinct drops repeated keys, so a namespace that is both configured and in addedTypes
        // is written once.
        foreach (var addedType in additionalKeys.Distinct())
        {
            versionText.AppendLine(StringResolver.ResolveString(-1736960101) + addedType + StringResolver.ResolveString(-1736898759));
        }

        // When text setting two is null or empty, a resolved fallback is used in the final header
        // line.
        var hashString = string.IsNullOrEmpty(flagSettings.GetTextTwo()) ? StringResolver.ResolveString(-1736960024) : flagSettings.GetTextTwo();
        versionText.AppendLine(StringResolver.ResolveString(-1736960008) + hashString + StringResolver.ResolveString(-1736960054));
        evr.Write(versionText);
    }
}
