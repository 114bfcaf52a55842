/*
 * Generates C# source text for a client class and its data types from reflected model data,
 * writing each piece to the base writer's output. WriteClientClass fills several StringBuilders
 * side by side: the class body, the constructor signature, the constructor assignments, the
 * accessor block, and one buffer each for the sync, callback and async methods. It joins them only
 * at the end, so the fragments for each field or method reach every buffer in step. WriteType and
 * WriteEnum emit the data types, both filtered through IsExternal and option switches. Finish
 * closes the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

internal sealed class ClientCodeWriter : CodeWriterBase
{

    /// <summary>
    /// Each option is queried at the point of use rather than cached, so every switch is read from
    /// the options object each time it matters.
    /// </summary>
    private readonly GeneratorOptions fileConfiguration;

    public ClientCodeWriter(GeneratorOptions config, System.IO.Stream stream) : base(stream, false)
    {
        fileConfiguration = config;
        // Version is set from the options at construction, before any Write call on this writer
        // can run.
        Version = config.SchemaVersion();
    }

    /// <inheritdoc />
    public override void Finish()
    {
        // An extra line is written first only when the file header option is off. The second line
        // is written in both cases, and base.Finish comes last so the base writer completes after
        // both.
        if (!fileConfiguration.IncludeFileHeader())
            ifcFile.WriteLine(StringTable.Get(1859402430));
        ifcFile.WriteLine(StringTable.Get(1859438646));
        base.Finish();
    }

    /// <inheritdoc />
    protected override void WriteTypeOpening(HashSet<string> definedTypeValues, string key, Type value, bool exchangeReq)
    {
    }

    /// <summary>
    /// <inheritdoc />
    /// </summary>
    protected override void WriteClientClass(string psetName, IEnumerable<ReportSettings> values, List<MemberModel> applicablePropertyTemplates, HashSet<string> definedTypes)
    {
        // With the file header option on, this call emits only the using block, without
        // defined-type namespaces, and no class at all.
        if (fileConfiguration.IncludeFileHeader())
        {
            WriteUsings(null);
            return;
        }

        WriteUsings(definedTypes);

        var syntax = new StringBuilder();

        // The suffix is added once here and is carried into every later use of psetName: the class
        // declaration, the constructor name and the defaults of the constructor signature.
        psetName = psetName + StringTable.Get(1859402408);

        // The schema version option only picks which fragment follows the class name on the
        // declaration line.
        if (fileConfiguration.IncludeSchemaVersion())
            syntax.AppendLine(StringTable.Get(1859402461) + psetName + StringTable.Get(1859402442));
        else
            syntax.AppendLine(StringTable.Get(1859402461) + psetName + StringTable.Get(1859401999));

        // first records whether any field has been written yet, so separators go only between
        // constructor parameters. It is reset and reused for method parameters below.
        var first = true;
        // psetValues collects the constructor signature, assignments the constructor body, and
        // accessors a separate block. The field loop fills all three in step.
        var psetValues = new StringBuilder(StringTable.Get(1859402022) + psetName + StringTable.Get(1859504250));
        var assignments = new StringBuilder();
        var accessors = new StringBuilder(StringTable.Get(1859402070));

        // Each field yields four pieces: a declaration line in the class, a constructor parameter,
        // an assignment in the constructor body and an accessor line. For example, two fields give
        // two parameters with one separator between them, plus the trailing separator added after
        // the loop.
        foreach (var field in applicablePropertyTemplates)
        {
            if (!first)
            {
                psetValues.Append(StringTable.Get(1859513625));
            }

            first = false;

            var fieldType = TypeNameMapper.GetName(field.Type);
            syntax.AppendLine(StringTable.Get(1859402187) + fieldType + StringTable.Get(1859402230) + field.Name + StringTable.Get(1859461001));
            psetValues.Append(fieldType + StringTable.Get(1859497473) + field.Name);
            assignments.AppendLine(StringTable.Get(1859402223) + field.Name + StringTable.Get(1859402372) + field.Name + StringTable.Get(1859461001));
            // Fields that IsWritableMember accepts get an extra fragment in their accessor line;
            // all others get the plain form.
            accessors.AppendLine(StringTable.Get(1859402210)
                                 + (IsWritableMember(field) ? StringTable.Get(1859401739) : string.Empty)
                                 + StringTable.Get(1859401784) + field.Name
                                 + StringTable.Get(1859401777) + field.Name
                                 + StringTable.Get(1859401764));
        }

        // With at least one field, one more separator follows the last parameter, so the
        // constructor ending chosen next joins after it. With no fields, no separator is added.
        if (!first)
        {
            psetValues.Append(StringTable.Get(1859513625));
        }

        // Exactly one constructor ending is chosen, in this order: base constructor, explicit base
        // arguments, cancellation token, plain. So when UseBaseConstructor is on,
        // BaseConstructorArguments and UseCancellationToken have no effect on the constructor.
        if (fileConfiguration.UseBaseConstructor())
        {
            psetValues.AppendLine(StringTable.Get(1859401821));
        }
        else if (!string.IsNullOrEmpty(fileConfiguration.BaseConstructorArguments()))
        {
            // The configured argument text is inserted verbatim between two fixed fragments.
            psetValues.AppendLine(StringTable.Get(1859401857) + fileConfiguration.BaseConstructorArguments() + StringTable.Get(1859401943));
        }
        else if (fileConfiguration.UseCancellationToken())
        {
            // The cancellation-token choice is the only one that also adds a class-level line and
            // a constructor assignment.
            syntax.AppendLine(StringTable.Get(1859401924));
            psetValues.AppendLine(StringTable.Get(1859401493));
            assignments.AppendLine(StringTable.Get(1859401548));
        }
        else
        {
            psetValues.AppendLine(StringTable.Get(1859401583));
        }

        // Assignments are appended after the chosen ending, so the base or token part comes before
        // the field assignments in the constructor.
        psetValues.Append(assignments.ToString());
        psetValues.AppendLine(StringTable.Get(1859401663));

        // Class order is: field declarations, the Endpoint line, the constructor, the closed
        // accessor block, then the methods.
        syntax.AppendLine(StringTable.Get(1859401649) + Endpoint.ToString() + StringTable.Get(1859401683));
        syntax.AppendLine(psetValues.ToString());
        accessors.AppendLine(StringTable.Get(1859401668));
        syntax.AppendLine(accessors.ToString());

        var syncMethods = new StringBuilder();
        var callbackMethods = new StringBuilder();
        var asyncMethods = new StringBuilder();

        // Each entry in values becomes either a single class-level line, when Filter is set, or
        // one method in each of the three method buffers.
        foreach (var method in values)
        {
            // An entry with a Filter produces only this line and no method in any buffer.
            if (method.Filter != null)
            {
                syntax.AppendLine(StringTable.Get(1859401708) + method.Name + StringTable.Get(1859401244) + method.Filter + StringTable.Get(1859497896));
                continue;
            }

            var returnTypeName = TypeNameMapper.GetName(method.Sorting);
            // isVoid compares the full name of Sorting with a fixed string. When it matches,
            // resultType stays empty and the conversion line below is skipped.
            var isVoid = method.Sorting.GetFullName() == StringTable.Get(1859401220);
            var resultType = isVoid ? string.Empty : StringTable.Get(1859453429) + returnTypeName + StringTable.Get(1859449117);

            syncMethods.AppendLine();
            asyncMethods.AppendLine();

            // The defaults line goes into the sync and async buffers but not into the callback
            // one.
            if (method.Columns.Any(c => c.HasDefault))
            {
                var defaults = method.Columns.Where(c => c.HasDefault).Select(DescribeMember);
                var defaultsLine = StringTable.Get(1859401279) + string.Join(StringTable.Get(1859513625), defaults);
                syncMethods.AppendLine(defaultsLine);
                asyncMethods.AppendLine(defaultsLine);
            }

            var arguments = new StringBuilder();
            // ForceVisible adds the modifier to every method, but the body choice further down
            // still checks only method.IsVisible.
            var modifier = method.IsVisible || fileConfiguration.ForceVisible() ? StringTable.Get(1859401253) : string.Empty;

            syncMethods.Append(StringTable.Get(1859402022) + modifier + returnTypeName + StringTable.Get(1859497473) + method.Name + StringTable.Get(1859504250));
            asyncMethods.Append(StringTable.Get(1859401300) + modifier + StringTable.Get(1859401282) + resultType + StringTable.Get(1859497473) + method.Name + StringTable.Get(1859401333));
            callbackMethods.Append(StringTable.Get(1859401322) + modifier + StringTable.Get(1859401371) + method.Name + StringTable.Get(1859504250));

            // Reset so each method starts its parameter list without a leading separator.
            first = true;
            foreach (var parameter in method.Columns)
            {
                // A parameter that carries a Value is not a method parameter. It emits a
                // class-level line tying together the parameter name, method name and value, and
                // is left out of all three signatures and of arguments.
                if (parameter.Value != null)
                {
                    syntax.AppendLine(StringTable.Get(1859401348) + parameter.Name + StringTable.Get(1859455080) + method.Name + StringTable.Get(1859401390) + parameter.Value + StringTable.Get(1859497896));
                    continue;
                }

                if (!first)
                {
                    syncMethods.Append(StringTable.Get(1859513625));
                    callbackMethods.Append(StringTable.Get(1859513625));
                    asyncMethods.Append(StringTable.Get(1859513625));
                }

                first = false;

                // The same declaration goes into all three signatures, keeping them in step.
                // arguments gets its own per-parameter fragment, with the same writable extra as
                // for fields.
                var declaration = TypeNameMapper.GetName(parameter.Type) + StringTable.Get(1859497473) + parameter.Name;
                syncMethods.Append(declaration);
                callbackMethods.Append(declaration);
                asyncMethods.Append(declaration);
                arguments.Append(StringTable.Get(1859401424)
                                 + (IsWritableMember(parameter) ? StringTable.Get(1859401739) : string.Empty)
                                 + StringTable.Get(1859401784) + parameter.Name
                                 + StringTable.Get(1859401464) + parameter.Name
                                 + StringTable.Get(1859497079));
            }

            // A shared method gets one more argument fragment and one more parameter in each
            // signature. first still being true means no ordinary parameter was written, and that
            // case picks a different parameter fragment than a list that already has parameters.
            if (method.IsShared)
            {
                arguments.Append(StringTable.Get(1859401458));
                var sharedParameter = first ? StringTable.Get(1859401003) : StringTable.Get(1859400966);
                syncMethods.Append(sharedParameter);
                asyncMethods.Append(sharedParameter);
                callbackMethods.Append(sharedParameter);
            }

            syncMethods.AppendLine(StringTable.Get(1859401038));
            asyncMethods.AppendLine(StringTable.Get(1859401038));

            // The callback signature ends with a parameter of its own, so it needs a separator
            // whenever anything precedes it, even just the shared parameter.
            if (!first || method.IsShared)
            {
                callbackMethods.Append(StringTable.Get(1859513625));
            }

            callbackMethods.AppendLine(StringTable.Get(1859401026) + resultType + StringTable.Get(1859401097));

            // Visible methods get the same body in all three buffers, built from the method name
            // alone; the collected arguments are not used.
            if (method.IsVisible)
            {
                var hiddenBody = StringTable.Get(1859401142) + method.Name + StringTable.Get(1859401162);
                syncMethods.AppendLine(hiddenBody);
                asyncMethods.AppendLine(hiddenBody);
                callbackMethods.AppendLine(hiddenBody);
            }
            else
            {
                var call = StringTable.Get(1859401185) + method.Name + StringTable.Get(1859400716) + arguments.ToString();
                // cancellation stays empty unless the token option is on, so the same
                // concatenations serve both cases.
                var cancellation = fileConfiguration.UseCancellationToken() ? StringTable.Get(1859400709) : string.Empty;

                // Locked methods wrap the call in different fragments. For a non-void return type,
                // a conversion line naming the return type twice follows in both the sync and
                // async buffers.
                if (method.IsLocked)
                {
                    syncMethods.AppendLine(StringTable.Get(1859400753) + call + StringTable.Get(1859401764));
                    asyncMethods.AppendLine(StringTable.Get(1859400824) + cancellation + call + StringTable.Get(1859401764));

                    if (!isVoid)
                    {
                        var conversion = StringTable.Get(1859400890) + returnTypeName + StringTable.Get(1859400868) + returnTypeName + StringTable.Get(1859400903);
                        syncMethods.AppendLine(conversion);
                        asyncMethods.AppendLine(conversion);
                    }
                }
                else
                {
                    // Otherwise the call is written as a statement followed by a return line. Only
                    // the async return line changes with the cancellation token.
                    syncMethods.AppendLine(StringTable.Get(1859400507) + call + StringTable.Get(1859461001));
                    asyncMethods.AppendLine(StringTable.Get(1859400507) + call + StringTable.Get(1859461001));
                    syncMethods.AppendLine(StringTable.Get(1859400483) + returnTypeName + StringTable.Get(1859400512));

                    if (fileConfiguration.UseCancellationToken())
                        asyncMethods.AppendLine(StringTable.Get(1859400562) + returnTypeName + StringTable.Get(1859400586) + cancellation + StringTable.Get(1859400579));
                    else
                        asyncMethods.AppendLine(StringTable.Get(1859400562) + returnTypeName + StringTable.Get(1859400512));
                }

                // The callback body is the same for locked and unlocked methods except for one
                // extra fragment when locked.
                callbackMethods.AppendLine(StringTable.Get(1859400507) + call + StringTable.Get(1859461001));
                callbackMethods.AppendLine(StringTable.Get(1859400627) + (method.IsLocked ? StringTable.Get(1859400661) : string.Empty) + resultType + StringTable.Get(1859400649));
            }

            // Each method is closed inside its own buffer, so leaving a buffer out later drops
            // whole methods and never partial text.
            syncMethods.AppendLine(StringTable.Get(1859401663));
            asyncMethods.AppendLine(StringTable.Get(1859401663));
            callbackMethods.AppendLine(StringTable.Get(1859401663));
        }

        // All three method buffers are always filled but are appended only when their generate
        // option is on. The sync buffer uses Append and the other two use AppendLine.
        if (fileConfiguration.GenerateSyncMethods())
        {
            syntax.Append(syncMethods.ToString());
        }

        if (fileConfiguration.GenerateCallbackMethods())
        {
            syntax.AppendLine(callbackMethods.ToString());
        }

        if (fileConfiguration.GenerateAsyncMethods())
        {
            syntax.AppendLine(asyncMethods.ToString());
        }

        // After the class is closed, the whole text goes out in one WriteLine, followed by two
        // fixed lines.
        syntax.AppendLine(StringTable.Get(1859400674));

        ifcFile.WriteLine(syntax);
        ifcFile.WriteLine(StringTable.Get(1859400205));
        ifcFile.WriteLine(StringTable.Get(1859400198));
    }

    /// <inheritdoc />
    public override void WriteEnum(Type enumType)
    {
        // An enum is skipped entirely under SkipEnums or when its namespace matches an external
        // namespace.
        if (fileConfiguration.SkipEnums())
            return;

        if (IsExternal(enumType))
            return;

        ifcFile.WriteLine(StringTable.Get(1859400229));
        ifcFile.WriteLine(StringTable.Get(1859400378) + GetTypeName(enumType) + StringTable.Get(1859400358));

        // Public static members of an enum type are exactly its named constants. The value is
        // converted to long, so ulong values above the long range can fail here.
        foreach (var member in enumType.GetMembers(BindingFlags.Static | BindingFlags.Public))
        {
            var value = Convert.ToInt64(Enum.Parse(enumType, member.Name));
            ifcFile.WriteLine(StringTable.Get(1859400408) + member.Name + StringTable.Get(1859402372) + value.ToString() + StringTable.Get(1859478594));
        }

        ifcFile.WriteLine(StringTable.Get(1859400401));
    }

    /// <inheritdoc />
    public override void WriteType(Type type, Dictionary<string, string> genericArguments = null)
    {
        // Stream is filtered out before any option is checked, so it is never written even when
        // types are enabled.
        if (type == typeof(System.IO.Stream))
            return;

        if (fileConfiguration.SkipTypes())
            return;

        if (IsExternal(type))
            return;

        var typeName = GetTypeDeclaration(type, genericArguments);

        ifcFile.WriteLine(StringTable.Get(1859400229));
        ifcFile.WriteLine(StringTable.Get(1859402461) + typeName + StringTable.Get(1859400358));

        // CollectMembers gets a fresh set on each call, so nothing carries over between types.
        // Branch order matters: a member with a Value and no converter, then an enum-typed member,
        // each write a single line and skip the rest.
        foreach (var member in CollectMembers(type, genericArguments, new HashSet<string>()))
        {
            if (member.Value != null && !member.HasConverter)
            {
                ifcFile.WriteLine(StringTable.Get(1859400395) + TypeNameMapper.GetName(member.Type) + StringTable.Get(1859497473) + member.Name + StringTable.Get(1859400433) + member.Value);
                continue;
            }

            if (member.Type.Kind == TypeKind.Enum)
            {
                ifcFile.WriteLine(StringTable.Get(1859399962) + TypeNameMapper.GetName(member.Type) + StringTable.Get(1859497473) + member.Name + StringTable.Get(1859399940));
                continue;
            }

            if (member.HasConverter)
            {
                // This sets IsRequired on the member object itself, so the optional marker below
                // is always written for converter members.
                member.IsRequired = false;
                ifcFile.WriteLine(StringTable.Get(1859399977) + member.Value + StringTable.Get(1859400021));
                ifcFile.WriteLine(StringTable.Get(1859400005) + member.Value + StringTable.Get(1859400108));
            }

            if (!member.IsRequired)
            {
                ifcFile.WriteLine(StringTable.Get(1859400102));
            }

            // UseProperties picks between two endings for the declaration line.
            ifcFile.WriteLine(StringTable.Get(1859402022) + TypeNameMapper.GetName(member.Type) + StringTable.Get(1859497473) + member.Name
                              + (fileConfiguration.UseProperties() ? StringTable.Get(1859400191) : StringTable.Get(1859461001)));
        }

        ifcFile.WriteLine(StringTable.Get(1859400401));
    }

    private bool IsExternal(Type type)
    {
        // The option holds namespaces joined by a separator from the table. An empty or whitespace
        // value means no type is external.
        var externalNamespaces = fileConfiguration.ExternalNamespaces();
        if (string.IsNullOrWhiteSpace(externalNamespaces))
            return false;

        // Matching is by prefix, so a listed namespace also matches its child namespaces and any
        // namespace that merely starts with the same text.
        return externalNamespaces
            .Split(new[] { StringTable.Get(1859449667) }, StringSplitOptions.None)
            .Any(ns => type.Namespace.StartsWith(ns));
    }

    private void WriteUsings(HashSet<string> definedTypes)
    {
        var header = new StringBuilder();

        // The first header line includes the current local time and the generator name, so the
        // output differs between runs.
        header.AppendLine(StringTable.Get(1859400164)
                          + DateTime.Now.ToString(StringTable.Get(1859399696))
                          + StringTable.Get(1859399738)
                          + fileConfiguration.GeneratorName()
                          + StringTable.Get(1859497896));

        // Using order is: fixed entries, the optional async and token entries, more fixed entries,
        // external namespaces, then the defined types.
        var usings = new List<string>
        {
            StringTable.Get(1859399727),
            StringTable.Get(1859399772),
            StringTable.Get(1859399805),
            StringTable.Get(1859399832)
        };

        if (fileConfiguration.GenerateAsyncMethods())
            usings.Add(StringTable.Get(1859399814));

        if (fileConfiguration.UseCancellationToken())
            usings.Add(StringTable.Get(1859399851));

        usings.Add(StringTable.Get(1859399889));
        usings.Add(StringTable.Get(1859399928));
        usings.Add(StringTable.Get(1859391262));
        usings.Add(StringTable.Get(1859391292));

        if (!string.IsNullOrWhiteSpace(fileConfiguration.ExternalNamespaces()))
        {
            usings.AddRange(fileConfiguration.ExternalNamespaces().Split(new[] { StringTable.Get(1859449667) }, StringSplitOptions.None).ToList());
        }

        if (definedTypes != null)
        {
            usings.AddRange(definedTypes);
        }

        // Distinct drops repeats, so a namespace that is both external and defined is written only
        // once.
        foreach (var ns in usings.Distinct())
        {
            header.AppendLine(StringTable.Get(1859391275) + ns + StringTable.Get(1859461001));
        }

        // An empty Namespace option falls back to a fixed namespace name.
        var targetNamespace = string.IsNullOrEmpty(fileConfiguration.Namespace()) ? StringTable.Get(1859391320) : fileConfiguration.Namespace();
        header.AppendLine(StringTable.Get(1859391304) + targetNamespace + StringTable.Get(1859391354));

        // Write rather than WriteLine, because every header line already ends with its own newline
        // from AppendLine.
        ifcFile.Write(header);
    }

    private static bool IsWritableMember(MemberModel member)
    {
        // Only non-nullable, non-array primitive types qualify, and even among those, two mapped
        // type names are excluded.
        if (member.Type.Kind != TypeKind.Primitive || member.Type.IsNullable || member.Type.IsArray)
            return false;

        var typeName = TypeNameMapper.GetName(member.Type);
        return typeName != StringTable.Get(1859402336) && typeName != StringTable.Get(1859402389);
    }

    private static string DescribeMember(MemberModel member)
    {
        // Builds one name-and-default pair for the defaults line, joined by the same fragment used
        // in constructor assignments and enum values.
        return member.Name + StringTable.Get(1859402372) + FormatDefault(member);
    }
}
