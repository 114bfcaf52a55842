/*
 * Turns a service description and its types into client source text written to a stream: a header,
 * using and namespace lines, one service class, and enum and class declarations. WriteServiceClass
 * writes the usings first, then builds the whole class in a StringBuilder. Fields, constructors
 * and per-signature initializers come from WriteConstructors; each operation is rendered into
 * separate sync, callback and async buffers that are appended at the end according to the
 * settings. Constructors and initializers share numbering through GetSuffix, so a constructor and
 * the initializer for the same signature use the same suffix. The settings object is read
 * throughout and decides every optional piece of output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

internal sealed class ClientCodeWriter : SerializationHelpers
{
    private readonly ClientGenerationSettings settings;
    /// <summary>
    /// May be null; documentation is emitted only when it is non-null and the settings ask for it.
    /// </summary>
    private XmlDocReader docReader;

    public ClientCodeWriter(ClientGenerationSettings settings, Stream stream, XmlDocReader docReader) : base(stream, false)
    {
        this.settings = settings;
        // targetName is inherited; it is filled from the settings here, before any write method
        // can run.
        targetName = settings.GetTargetName();
        this.docReader = docReader;
    }

    /// <summary>
    /// In types-only mode the first line is left out; the second line is always written, then the
    /// inherited header follows.
    /// </summary>
    public override void WriteHeader()
    {
        if (!settings.IsTypesOnly())
        {
            writer.WriteLine(ResourceStringLoader.LookupString(1372496002));
        }
        writer.WriteLine(ResourceStringLoader.LookupString(1372478977));
        base.WriteHeader();
    }

    /// <summary>
    /// Does nothing, so starting a type writes no text and leaves the namespace set unchanged.
    /// </summary>
    protected override void OnTypeStart(HashSet<string> namespaces, string name, Type type, bool isEnum)
    {
    }

    protected override void WriteServiceClass(string className, IEnumerable<SheetExportOptions> operations, List<OperationSignature> constructors, HashSet<string> namespaces)
    {
        // Types-only mode writes just the usings and namespace opening, with no service namespaces
        // and no class; external namespaces from the settings are still included.
        if (settings.IsTypesOnly())
        {
            WriteUsings(null);
            return;
        }

        WriteUsings(namespaces);
        var output = new StringBuilder();
        // The suffix is added before the declaration and is also the name passed to
        // WriteConstructors, so the constructors carry the suffixed name.
        className += ResourceStringLoader.LookupString(1372495984);
        if (settings.IsPartialClass())
        {
            output.AppendLine(ResourceStringLoader.LookupString(1372495971) + className + ResourceStringLoader.LookupString(1372495958));
        }
        else
        {
            output.AppendLine(ResourceStringLoader.LookupString(1372495971) + className + ResourceStringLoader.LookupString(1372495889));
        }
        // serviceId is inherited and embedded in the class body right after the declaration.
        output.AppendLine(ResourceStringLoader.LookupString(1372496890) + serviceId.ToString() + ResourceStringLoader.LookupString(1372496856));

        // The default channel name is the same text GetSuffix returns for index 0, so a single
        // constructor needs no extra field. With two or more constructors a separate field is
        // declared here, and each constructor assigns its own suffix to it in BuildConstructors;
        // for example, the second constructor assigns GetSuffix(1).
        string channelName = ResourceStringLoader.LookupString(1372496839);
        if (constructors.Count > 1)
        {
            channelName = ResourceStringLoader.LookupString(1372496822);
            output.AppendLine(ResourceStringLoader.LookupString(1372496808) + channelName + ResourceStringLoader.LookupString(1372579188));
        }
        WriteConstructors(output, className, constructors, channelName);

        // Each operation adds to all three buffers in parallel; only at the end do the settings
        // decide which buffers reach the output, so each flavour stays grouped and in operation
        // order.
        var syncMethods = new StringBuilder();
        var callbackMethods = new StringBuilder();
        var asyncMethods = new StringBuilder();

        foreach (SheetExportOptions operation in operations)
        {
            // An operation with a Title produces one line in the class body, built from its
            // FileName and Title, and no methods at all.
            if (operation.Title != null)
            {
                output.AppendLine(ResourceStringLoader.LookupString(1372496760) + operation.FileName + ResourceStringLoader.LookupString(1372496744) + operation.Title + ResourceStringLoader.LookupString(1372535153));
                continue;
            }

            string returnType = CciStringExtensions.ToDisplayString(operation.Format);
            // Void is detected by comparing the type name with a fixed string; for void,
            // resultType is empty, otherwise it wraps returnType for the async and callback
            // signatures.
            bool isVoid = operation.Format.GetTypeName() == ResourceStringLoader.LookupString(1372496704);
            string resultType = isVoid ? string.Empty : ResourceStringLoader.LookupString(1372578600) + returnType + ResourceStringLoader.LookupString(1372481404);

            // Separator lines go only to the sync and async buffers; the callback buffer gets
            // neither these nor documentation.
            syncMethods.AppendLine();
            asyncMethods.AppendLine();
            if (settings.IncludeDocumentation() && docReader != null)
            {
                // Parameters with a Path are left out of the method signatures below, so they are
                // left out of the count too; for example, three items with one Path look up
                // documentation for two parameters.
                int parameterCount = operation.Items.Count(parameter => parameter.Path == null);
                // A null result means no documentation; otherwise the same text is copied into
                // each enabled flavour.
                string documentation = docReader.FormatMemberDoc(operation.FileName, parameterCount);
                if (documentation != null)
                {
                    if (settings.GenerateAsyncMethods())
                    {
                        asyncMethods.Append(documentation);
                    }
                    if (settings.GenerateSyncMethods())
                    {
                        syncMethods.Append(documentation);
                    }
                }
            }

            var arguments = new StringBuilder();
            // Operations with IsEnabled get the modifier whatever the virtual setting is; the same
            // operations also get the fixed body in the IsEnabled branch below.
            string modifier = operation.IsEnabled || settings.IsVirtualMethods() ? ResourceStringLoader.LookupString(1372496701) : string.Empty;
            // Each flavour opens its signature differently: sync names returnType directly, async
            // uses resultType, and callback carries neither in its opening.
            syncMethods.Append(ResourceStringLoader.LookupString(1372496717) + modifier + returnType + ResourceStringLoader.LookupString(1372535064) + operation.FileName + ResourceStringLoader.LookupString(1372568090));
            asyncMethods.Append(ResourceStringLoader.LookupString(1372496686) + modifier + ResourceStringLoader.LookupString(1372496640) + resultType + ResourceStringLoader.LookupString(1372535064) + operation.FileName + ResourceStringLoader.LookupString(1372496653));
            callbackMethods.Append(ResourceStringLoader.LookupString(1372496632) + modifier + ResourceStringLoader.LookupString(1372496623) + operation.FileName + ResourceStringLoader.LookupString(1372568090));

            // Stays true until a parameter is written into the signatures; after the loop it tells
            // the overlay and callback code whether anything came before them.
            bool isFirst = true;
            foreach (RequestState parameter in operation.Items)
            {
                // A parameter with a Path becomes one line in the class body and is not part of
                // the signatures or the argument list. Because the method buffers are flushed
                // later, these lines precede all methods.
                if (parameter.Path != null)
                {
                    output.AppendLine(ResourceStringLoader.LookupString(1372496606) + parameter.Name + ResourceStringLoader.LookupString(1372580564) + operation.FileName + ResourceStringLoader.LookupString(1372496564) + parameter.Path + ResourceStringLoader.LookupString(1372535153));
                    continue;
                }

                // Separators go between parameters only, never before the first.
                if (!isFirst)
                {
                    syncMethods.Append(ResourceStringLoader.LookupString(1372523730));
                    callbackMethods.Append(ResourceStringLoader.LookupString(1372523730));
                    asyncMethods.Append(ResourceStringLoader.LookupString(1372523730));
                }
                isFirst = false;

                string declaration = CciStringExtensions.ToDisplayString(parameter.Category) + ResourceStringLoader.LookupString(1372535064) + parameter.Name;
                syncMethods.Append(declaration);
                callbackMethods.Append(declaration);
                asyncMethods.Append(declaration);
                // The argument text collects one entry per signature parameter; plain value types
                // get an extra piece, decided by IsPlainValueType, the same check
                // BuildInitializers applies.
                arguments.Append(ResourceStringLoader.LookupString(1372496530) + (IsPlainValueType(parameter) ? ResourceStringLoader.LookupString(1372496522) : string.Empty) + ResourceStringLoader.LookupString(1372496501) + parameter.Name + ResourceStringLoader.LookupString(1372496508) + parameter.Name + ResourceStringLoader.LookupString(1372535498));
            }

            // The overlay adds one argument entry and a trailing parameter; the variant without a
            // leading separator is used when no parameter precedes it.
            if (operation.EnableOverlay)
            {
                arguments.Append(ResourceStringLoader.LookupString(1372496490));
                string overlayParameter = isFirst ? ResourceStringLoader.LookupString(1372496401) : ResourceStringLoader.LookupString(1372496438);
                syncMethods.Append(overlayParameter);
                asyncMethods.Append(overlayParameter);
                callbackMethods.Append(overlayParameter);
            }
            syncMethods.AppendLine(ResourceStringLoader.LookupString(1372496398));
            asyncMethods.AppendLine(ResourceStringLoader.LookupString(1372496398));
            // The callback signature continues after the last parameter, so it needs a separator
            // only when a parameter or the overlay parameter was written.
            if (!isFirst || operation.EnableOverlay)
            {
                callbackMethods.Append(ResourceStringLoader.LookupString(1372523730));
            }
            callbackMethods.AppendLine(ResourceStringLoader.LookupString(1372497402) + resultType + ResourceStringLoader.LookupString(1372497331));

            // IsEnabled operations get one fixed body built from FileName in every flavour and
            // never invoke the channel.
            if (operation.IsEnabled)
            {
                string body = ResourceStringLoader.LookupString(1372497318) + operation.FileName + ResourceStringLoader.LookupString(1372497266);
                syncMethods.AppendLine(body);
                asyncMethods.AppendLine(body);
                callbackMethods.AppendLine(body);
            }
            else
            {
                // The format string receives the channel name, the operation's FileName and the
                // collected argument text as its three arguments; the result is shared by all
                // flavours.
                string invocation = string.Format(ResourceStringLoader.LookupString(1372497243), channelName, operation.FileName, arguments);
                // The cancellation text is inserted only into the async code.
                string cancellation = settings.UseCancellationToken() ? ResourceStringLoader.LookupString(1372497231) : string.Empty;
                // With ShowHidden, the sync and async bodies wrap the invocation in a different
                // statement. A conversion naming returnType twice is added only when the operation
                // returns a value.
                if (operation.ShowHidden)
                {
                    syncMethods.AppendLine(ResourceStringLoader.LookupString(1372497187) + invocation + ResourceStringLoader.LookupString(1372497140));
                    asyncMethods.AppendLine(ResourceStringLoader.LookupString(1372497123) + cancellation + invocation + ResourceStringLoader.LookupString(1372497140));
                    if (!isVoid)
                    {
                        string conversion = ResourceStringLoader.LookupString(1372497057) + returnType + ResourceStringLoader.LookupString(1372497047) + returnType + ResourceStringLoader.LookupString(1372497012);
                        syncMethods.AppendLine(conversion);
                        asyncMethods.AppendLine(conversion);
                    }
                }
                else
                {
                    string statement = ResourceStringLoader.LookupString(1372496928) + invocation + ResourceStringLoader.LookupString(1372579188);
                    syncMethods.AppendLine(statement);
                    asyncMethods.AppendLine(statement);
                    // Sync and async share the invocation statement but end differently; the async
                    // return line carries the cancellation text when that setting is on.
                    syncMethods.AppendLine(ResourceStringLoader.LookupString(1372496920) + returnType + ResourceStringLoader.LookupString(1372497915));
                    if (settings.UseCancellationToken())
                    {
                        asyncMethods.AppendLine(ResourceStringLoader.LookupString(1372497897) + returnType + ResourceStringLoader.LookupString(1372497841) + cancellation + ResourceStringLoader.LookupString(1372497848));
                    }
                    else
                    {
                        asyncMethods.AppendLine(ResourceStringLoader.LookupString(1372497897) + returnType + ResourceStringLoader.LookupString(1372497915));
                    }
                }
                // The callback body always uses the plain statement form. Its closing line adds an
                // extra piece for ShowHidden operations and includes resultType, which is empty
                // for void.
                callbackMethods.AppendLine(ResourceStringLoader.LookupString(1372496928) + invocation + ResourceStringLoader.LookupString(1372579188));
                callbackMethods.AppendLine(ResourceStringLoader.LookupString(1372497832) + (operation.ShowHidden ? ResourceStringLoader.LookupString(1372497798) : string.Empty) + resultType + ResourceStringLoader.LookupString(1372497778));
            }

            syncMethods.AppendLine(ResourceStringLoader.LookupString(1372497753));
            asyncMethods.AppendLine(ResourceStringLoader.LookupString(1372497753));
            callbackMethods.AppendLine(ResourceStringLoader.LookupString(1372497753));
        }

        // The order in the class is sync, then callback, then async. A disabled flavour's buffer
        // is dropped, while Title and Path lines already in output stay.
        if (settings.GenerateSyncMethods())
        {
            output.Append(syncMethods.ToString());
        }
        if (settings.GenerateCallbackMethods())
        {
            output.AppendLine(callbackMethods.ToString());
        }
        if (settings.GenerateAsyncMethods())
        {
            output.AppendLine(asyncMethods.ToString());
        }
        // The class is closed inside output; the two lines written afterwards follow the whole
        // class.
        output.AppendLine(ResourceStringLoader.LookupString(1372497735));
        writer.WriteLine(output.ToString());
        writer.WriteLine(ResourceStringLoader.LookupString(1372497716));
        writer.WriteLine(ResourceStringLoader.LookupString(1372497699));
    }

    /// <summary>
    /// True only for a primitive that is neither nullable nor an array and whose display name is
    /// not one of two excluded names; such parameters get the extra piece in arguments and
    /// initializers.
    /// </summary>
    private static bool IsPlainValueType(RequestState parameter)
    {
        if (parameter.Category.Kind != TypeKind.Primitive || parameter.Category.IsNullable || parameter.Category.IsArray)
        {
            return false;
        }
        string typeName = CciStringExtensions.ToDisplayString(parameter.Category);
        return typeName != ResourceStringLoader.LookupString(1372497692) && typeName != ResourceStringLoader.LookupString(1372497679);
    }

    /// <summary>
    /// Index 0 and below give the fixed first suffix; any other index is formatted as index + 1, so
    /// index 1 yields 2 and index 2 yields 3.
    /// </summary>
    private static string GetSuffix(int index)
    {
        if (index <= 0)
        {
            return ResourceStringLoader.LookupString(1372496839);
        }
        return string.Format(ResourceStringLoader.LookupString(1372497656), index + 1);
    }

    /// <summary>
    /// All three parts are built before anything is appended. They land as fields, constructors, a
    /// fixed line, a blank line, then initializers.
    /// </summary>
    private void WriteConstructors(StringBuilder output, string className, List<OperationSignature> signatures, string channelName)
    {
        string fields = BuildFieldDeclarations(signatures);
        string initializers = BuildInitializers(signatures);
        string constructors = BuildConstructors(className, signatures, channelName);
        output.AppendLine(fields).Append(constructors).AppendLine(ResourceStringLoader.LookupString(1372497644)).AppendLine().Append(initializers);
    }

    /// <summary>
    /// One constructor is generated per signature; the assignments buffer is cleared for each, so
    /// every constructor assigns only its own parameters.
    /// </summary>
    private string BuildConstructors(string className, List<OperationSignature> signatures, string channelName)
    {
        var assignments = new StringBuilder();
        var builder = new StringBuilder();
        bool hasOverloads = signatures.Count > 1;
        for (int index = 0; index < signatures.Count; index++)
        {
            OperationSignature signature = signatures[index];
            builder.Append(ResourceStringLoader.LookupString(1372496717) + className + ResourceStringLoader.LookupString(1372568090));
            assignments.Clear();

            bool isFirst = true;
            foreach (RequestState parameter in signature.Parameters)
            {
                if (!isFirst)
                {
                    builder.Append(ResourceStringLoader.LookupString(1372523730));
                }
                isFirst = false;
                builder.Append(CciStringExtensions.ToDisplayString(parameter.Category) + ResourceStringLoader.LookupString(1372535064) + parameter.Name);
                assignments.AppendLine(ResourceStringLoader.LookupString(1372497611) + parameter.Name + ResourceStringLoader.LookupString(1372497584) + parameter.Name + ResourceStringLoader.LookupString(1372579188));
            }
            // A separator is appended after the last parameter only when one was written; with no
            // parameters, the settings text follows the opening directly.
            if (!isFirst)
            {
                builder.Append(ResourceStringLoader.LookupString(1372523730));
            }

            // Only the first matching branch applies: static client, then a base class name, then
            // cancellation support, then the default two lines. So a base class name wins over
            // cancellation, and the cancellation assignment is added only when neither of the
            // first two applies.
            if (settings.IsStaticClient())
            {
                builder.AppendLine(ResourceStringLoader.LookupString(1372497598));
            }
            else if (!string.IsNullOrEmpty(settings.GetBaseClassName()))
            {
                builder.AppendLine(ResourceStringLoader.LookupString(1372497498) + settings.GetBaseClassName() + ResourceStringLoader.LookupString(1372497444));
            }
            else if (settings.UseCancellationToken())
            {
                builder.AppendLine(ResourceStringLoader.LookupString(1372497431));
                assignments.AppendLine(ResourceStringLoader.LookupString(1372494296));
            }
            else
            {
                builder.AppendLine(ResourceStringLoader.LookupString(1372494269)).AppendLine(ResourceStringLoader.LookupString(1372494217));
            }

            // With overloads, each constructor sets the shared channel field to its own suffix;
            // for example, the third signature (index 2) assigns GetSuffix(2), formatted with 3.
            if (hasOverloads)
            {
                string suffix = GetSuffix(index);
                assignments.AppendLine(ResourceStringLoader.LookupString(1372494198) + channelName + ResourceStringLoader.LookupString(1372497584) + suffix + ResourceStringLoader.LookupString(1372579188));
            }
            builder.Append(assignments.ToString()).AppendLine(ResourceStringLoader.LookupString(1372497753)).AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// Declarations are keyed on CLR type plus name. A parameter repeated across overloads is
    /// declared once, while the same name with two different types gives two declarations.
    /// </summary>
    private string BuildFieldDeclarations(List<OperationSignature> signatures)
    {
        var declared = new HashSet<(Type, string)>();
        var builder = new StringBuilder();
        foreach (RequestState parameter in signatures.SelectMany(signature => signature.Parameters))
        {
            var key = (parameter.Category.GetClrType(), parameter.Name);
            if (!declared.Contains(key))
            {
                builder.AppendLine(ResourceStringLoader.LookupString(1372494204) + CciStringExtensions.ToDisplayString(parameter.Category) + ResourceStringLoader.LookupString(1372494161) + parameter.Name + ResourceStringLoader.LookupString(1372579188));
                declared.Add(key);
            }
        }
        // The cancellation field is declared once, after all parameter fields.
        if (settings.UseCancellationToken())
        {
            builder.AppendLine(ResourceStringLoader.LookupString(1372494168));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Each signature gets one block named with GetSuffix(index), the same suffix its constructor
    /// assigns, containing one line per parameter in signature order.
    /// </summary>
    private static string BuildInitializers(List<OperationSignature> signatures)
    {
        var builder = new StringBuilder();
        for (int index = 0; index < signatures.Count; index++)
        {
            string suffix = GetSuffix(index);
            builder.AppendLine(ResourceStringLoader.LookupString(1372494127) + suffix + ResourceStringLoader.LookupString(1372494093)).AppendLine(ResourceStringLoader.LookupString(1372494049)).AppendLine(ResourceStringLoader.LookupString(1372494063));
            foreach (RequestState parameter in signatures[index].Parameters)
            {
                string check = IsPlainValueType(parameter) ? ResourceStringLoader.LookupString(1372496522) : string.Empty;
                builder.AppendLine().AppendLine(ResourceStringLoader.LookupString(1372493998) + check + ResourceStringLoader.LookupString(1372496501) + parameter.Name + ResourceStringLoader.LookupString(1372493958) + parameter.Name + ResourceStringLoader.LookupString(1372497140));
            }
            builder.AppendLine(ResourceStringLoader.LookupString(1372493939)).AppendLine(ResourceStringLoader.LookupString(1372497753)).AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// Enums are skipped entirely by the settings flag or when their namespace starts with any
    /// external prefix.
    /// </summary>
    public override void WriteEnum(Type enumType)
    {
        if (settings.SkipEnums())
        {
            return;
        }
        // StringSplitOptions.None keeps empty entries, and StartsWith with an empty prefix is
        // true, so an empty entry in the list matches every namespace.
        if (!string.IsNullOrWhiteSpace(settings.GetExternalNamespaces()) &&
            settings.GetExternalNamespaces().Split(new[] { ResourceStringLoader.LookupString(1372480798) }, StringSplitOptions.None).Any(prefix => enumType.Namespace.StartsWith(prefix)))
        {
            return;
        }

        writer.WriteLine(ResourceStringLoader.LookupString(1372493927));
        writer.WriteLine(ResourceStringLoader.LookupString(1372494834) + GetEnumTypeName(enumType) + ResourceStringLoader.LookupString(1372494822));
        // The public static members of an enum type are its named constants; each is parsed back
        // from its name and written as one line. For example, a constant with value 3 on a
        // byte-based enum is written as 3.
        foreach (MemberInfo member in enumType.GetMembers(BindingFlags.Static | BindingFlags.Public))
        {
            // Values are written converted to the enumeration's underlying type.
            object value = Convert.ChangeType(Enum.Parse(enumType, member.Name), Enum.GetUnderlyingType(enumType));
            writer.WriteLine(ResourceStringLoader.LookupString(1372494828) + member.Name + ResourceStringLoader.LookupString(1372497584) + value.ToString() + ResourceStringLoader.LookupString(1372572720));
        }
        writer.WriteLine(ResourceStringLoader.LookupString(1372494811));
    }

    /// <summary>
    /// Stream is never written; other types are filtered by the class-skip setting and by the
    /// external namespace prefixes, as in WriteEnum.
    /// </summary>
    public override void WriteClass(Type type, Dictionary<string, string> genericArguments = null)
    {
        if (type == typeof(Stream))
        {
            return;
        }
        if (settings.SkipClasses())
        {
            return;
        }
        if (!string.IsNullOrWhiteSpace(settings.GetExternalNamespaces()) &&
            settings.GetExternalNamespaces().Split(new[] { ResourceStringLoader.LookupString(1372480798) }, StringSplitOptions.None).Any(prefix => type.Namespace.StartsWith(prefix)))
        {
            return;
        }

        string className = GetClassTypeName(type, genericArguments);
        writer.WriteLine(ResourceStringLoader.LookupString(1372493927));
        writer.WriteLine(ResourceStringLoader.LookupString(1372495971) + className + ResourceStringLoader.LookupString(1372494822));
        // A fresh set is passed for each class, so nothing collected for one class carries over to
        // the next.
        foreach (RequestState member in GetClassMembers(type, genericArguments, new HashSet<string>()))
        {
            // A member with a Path that is not completed becomes a single line naming its type,
            // name and Path, with no declaration.
            if (member.Path != null && !member.IsCompleted)
            {
                writer.WriteLine(ResourceStringLoader.LookupString(1372494785) + CciStringExtensions.ToDisplayString(member.Category) + ResourceStringLoader.LookupString(1372535064) + member.Name + ResourceStringLoader.LookupString(1372494779) + member.Path);
                continue;
            }

            // Collection members get their own declaration form and skip the remaining checks.
            if (member.Category.Kind == TypeKind.Collection)
            {
                writer.WriteLine(ResourceStringLoader.LookupString(1372494738) + CciStringExtensions.ToDisplayString(member.Category) + ResourceStringLoader.LookupString(1372535064) + member.Name + ResourceStringLoader.LookupString(1372494720));
                continue;
            }

            // Completed members are marked inactive on the member object itself. After two lines
            // built from the Path, the check below therefore always writes its extra line for
            // them.
            if (member.IsCompleted)
            {
                member.IsActive = false;
                writer.WriteLine(ResourceStringLoader.LookupString(1372494691) + member.Path + ResourceStringLoader.LookupString(1372494679));
                writer.WriteLine(ResourceStringLoader.LookupString(1372494663) + member.Path + ResourceStringLoader.LookupString(1372494584));
            }
            if (!member.IsActive)
            {
                writer.WriteLine(ResourceStringLoader.LookupString(1372494566));
            }
            // The auto-property setting chooses the declaration ending; otherwise the line ends
            // like a field.
            writer.WriteLine(ResourceStringLoader.LookupString(1372496717) + CciStringExtensions.ToDisplayString(member.Category) + ResourceStringLoader.LookupString(1372535064) + member.Name + (settings.UseAutoProperties() ? ResourceStringLoader.LookupString(1372494541) : ResourceStringLoader.LookupString(1372579188)));
        }
        writer.WriteLine(ResourceStringLoader.LookupString(1372494811));
    }

    /// <summary>
    /// Writes the file's opening: a first line built from the current local time (formatted by a
    /// fixed pattern) and the source description, then the using lines, then the namespace opening.
    /// </summary>
    private void WriteUsings(HashSet<string> extraNamespaces)
    {
        var builder = new StringBuilder();
        builder.AppendLine(ResourceStringLoader.LookupString(1372494496) + DateTime.Now.ToString(ResourceStringLoader.LookupString(1372494484)) + ResourceStringLoader.LookupString(1372494450) + settings.GetSourceDescription() + ResourceStringLoader.LookupString(1372535153));

        // Fixed entries come first. The async and cancellation namespaces are added only when
        // those settings are on, followed by four more fixed ones, the external namespaces, then
        // the caller's set.
        var namespaces = new List<string>
        {
            ResourceStringLoader.LookupString(1372494461),
            ResourceStringLoader.LookupString(1372494440),
            ResourceStringLoader.LookupString(1372494415),
            ResourceStringLoader.LookupString(1372494380)
        };
        if (settings.GenerateAsyncMethods())
        {
            namespaces.Add(ResourceStringLoader.LookupString(1372494342));
        }
        if (settings.UseCancellationToken())
        {
            namespaces.Add(ResourceStringLoader.LookupString(1372495329));
        }
        namespaces.Add(ResourceStringLoader.LookupString(1372495323));
        namespaces.Add(ResourceStringLoader.LookupString(1372495308));
        namespaces.Add(ResourceStringLoader.LookupString(1372495278));
        namespaces.Add(ResourceStringLoader.LookupString(1372495240));
        if (!string.IsNullOrWhiteSpace(settings.GetExternalNamespaces()))
        {
            List<string> external = settings.GetExternalNamespaces().Split(new[] { ResourceStringLoader.LookupString(1372480798) }, StringSplitOptions.None).ToList();
            namespaces.AddRange(external);
        }
        if (extraNamespaces != null)
        {
            namespaces.AddRange(extraNamespaces);
        }

        // Distinct drops repeats and keeps the first occurrence, so a namespace given both as
        // external and in extraNamespaces appears once, in its earlier position.
        foreach (string namespaceName in namespaces.Distinct())
        {
            builder.AppendLine(ResourceStringLoader.LookupString(1372495201) + namespaceName + ResourceStringLoader.LookupString(1372579188));
        }

        // An empty or missing namespace setting falls back to a fixed name.
        string targetNamespace = string.IsNullOrEmpty(settings.GetNamespace()) ? ResourceStringLoader.LookupString(1372495212) : settings.GetNamespace();
        builder.AppendLine(ResourceStringLoader.LookupString(1372495196) + targetNamespace + ResourceStringLoader.LookupString(1372495154));
        writer.Write(builder.ToString());
    }
}
