/*
 * Turns reflected types and their member descriptions into text written to a stream through the
 * inherited writer imi, assembling every line from fragments fetched with StringResolver.Resolve.
 * The settings object passed at construction is read on nearly every call and decides which parts
 * are written: WriteNamespace writes a header and then, unless models are included, one large
 * block; WriteEnum and WriteClass write one block per type; WriteFooter closes the output.
 * WriteNamespace builds its text in several StringBuilders at once and joins them in a fixed order
 * at the end, so most output is held in memory until that method finishes. The namespace prefixes
 * from GetProjectName serve two uses: WriteHeader lists them, and WriteEnum and WriteClass skip
 * types inside them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

internal sealed class TypeReportWriter : NameFormatter
{
    /// <summary>
    /// Read by every override rather than copied into fields, so the flags in effect are the ones
    /// returned at the moment of each call.
    /// </summary>
    private readonly DisciplineSettings settings;

    /// <summary>
    /// The show-progress flag is read once, here, and stored in the inherited imf; the remaining
    /// settings are read later, call by call.
    /// </summary>
    public TypeReportWriter(DisciplineSettings cfg, Stream stream) : base(stream, false)
    {
        this.settings = cfg;
        this.imf = cfg.GetShowProgress();
    }

    /// <summary>
    /// The extra line is written only when models are excluded, the same case in which
    /// WriteNamespace writes its full block; the base footer is written last, after this class's
    /// lines.
    /// </summary>
    public override void WriteFooter()
    {
        if (!settings.GetIncludeModels())
        {
            imi.WriteLine(StringResolver.Resolve(539500392));
        }
        imi.WriteLine(StringResolver.Resolve(539553248));
        base.WriteFooter();
    }

    /// <summary>
    /// Left empty, so type references produce no output from this writer.
    /// </summary>
    protected override void WriteTypeReference(HashSet<string> ext, string path, Type type, bool networkHeaderExtensions)
    {
    }

    /// <summary>
    /// When models are included, only the header is written, and it is passed null so that no
    /// entries from ser are added; every other step below runs only when models are excluded.
    /// </summary>
    protected override void WriteNamespace(string name, IEnumerable<ProjectSettings> methods, List<OperationContext> enumClassified, HashSet<string> ser)
    {
        if (this.settings.GetIncludeModels())
        {
            this.WriteHeader(null);
        }
        else
        {
            this.WriteHeader(ser);
            StringBuilder stringBuilder = new StringBuilder();
            // The suffix is added once, so every later use of name carries it.
            name = name + StringResolver.Resolve(539500374);
            if (this.settings.GetValidateBeforeSave())
                stringBuilder.AppendLine(StringResolver.Resolve(539500361) + name + StringResolver.Resolve(539500212));
            else
                stringBuilder.AppendLine(StringResolver.Resolve(539500361) + name + StringResolver.Resolve(539500279));
            // True only for operations whose Handler.hgq is Primitive, whose hgp and hgn are both
            // false, and whose display name matches neither of two resolved strings; for those
            // operations an extra fragment is inserted in the lines built from stringBuilder3 and
            // stringBuilder7.
            Func<OperationContext, bool> func = key => key.Handler.hgq == MemberKind.Primitive && !key.Handler.hgp && !key.Handler.hgn && DisplayNameFormatter.FormatDisplayName(key.Handler) != StringResolver.Resolve(539500302) && DisplayNameFormatter.FormatDisplayName(key.Handler) != StringResolver.Resolve(539500289);
            // stringBuilder collects the final text; stringBuilder1 holds a single list of display
            // name and path pairs, stringBuilder2 holds lines that are placed after that list, and
            // stringBuilder3 holds one line per operation.
            StringBuilder stringBuilder1 = new StringBuilder(StringResolver.Resolve(539500240) + name + StringResolver.Resolve(539618521));
            StringBuilder stringBuilder2 = new StringBuilder();
            StringBuilder stringBuilder3 = new StringBuilder(StringResolver.Resolve(539500224));
            // The separator goes before every entry except the first; the check after the loop
            // then adds one more. Example: operations A and B give "A sep B sep", while an empty
            // list gets no separator at all.
            bool flag = true;
            foreach (OperationContext operation in enumClassified)
            {
                if (!flag)
                    stringBuilder1.Append(StringResolver.Resolve(539609530));
                flag = false;
                stringBuilder.AppendLine(StringResolver.Resolve(539499955) + DisplayNameFormatter.FormatDisplayName(operation.Handler) + StringResolver.Resolve(539499936) + operation.Path + StringResolver.Resolve(539573034));
                stringBuilder1.Append(DisplayNameFormatter.FormatDisplayName(operation.Handler) + StringResolver.Resolve(539593378) + operation.Path);
                stringBuilder2.AppendLine(StringResolver.Resolve(539499927) + operation.Path + StringResolver.Resolve(539500402) + operation.Path + StringResolver.Resolve(539573034));
                stringBuilder3.AppendLine(StringResolver.Resolve(539499916) + (func(operation) ? StringResolver.Resolve(539500019) : string.Empty) + StringResolver.Resolve(539500006) + operation.Path + StringResolver.Resolve(539499997) + operation.Path + StringResolver.Resolve(539499986));
            }
            if (!flag)
                stringBuilder1.Append(StringResolver.Resolve(539609530));
            // Exactly one branch runs, in priority order: AutoSubmit, then a non-empty discipline
            // value (placed inside the line), then NotifyOnComplete, which also adds lines to
            // stringBuilder and stringBuilder2, and otherwise a default fragment.
            if (this.settings.GetAutoSubmit())
                stringBuilder1.AppendLine(StringResolver.Resolve(539499977));
            else if (!string.IsNullOrEmpty(this.settings.GetDisciplineValue()))
                stringBuilder1.AppendLine(StringResolver.Resolve(539499885) + this.settings.GetDisciplineValue() + StringResolver.Resolve(539499711));
            else if (this.settings.GetNotifyOnComplete())
            {
                stringBuilder.AppendLine(StringResolver.Resolve(539499698));
                stringBuilder1.AppendLine(StringResolver.Resolve(539499649));
                stringBuilder2.AppendLine(StringResolver.Resolve(539499578));
            }
            else
                stringBuilder1.AppendLine(StringResolver.Resolve(539499543));
            // stringBuilder2 must be appended after the branch above, because the NotifyOnComplete
            // case may have added a line to it.
            stringBuilder1.Append(stringBuilder2.ToString());
            stringBuilder1.AppendLine(StringResolver.Resolve(539499623));
            stringBuilder.AppendLine(StringResolver.Resolve(539499613) + this.imh.ToString() + StringResolver.Resolve(539497403));
            // Fixed order in the output: the imh line first, then the stringBuilder1 block, then
            // the stringBuilder3 block with its closing line.
            stringBuilder.AppendLine(stringBuilder1.ToString());
            stringBuilder3.AppendLine(StringResolver.Resolve(539497394));
            stringBuilder.AppendLine(stringBuilder3.ToString());
            // Three variant texts, numbered 4, 5 and 6, accumulate over all methods; settings
            // decide later which of them reach the output.
            StringBuilder stringBuilder4 = new StringBuilder();
            StringBuilder stringBuilder5 = new StringBuilder();
            StringBuilder stringBuilder6 = new StringBuilder();
            foreach (ProjectSettings method in methods)
            {
                // A method that has a description produces only this single line and none of the
                // three variants.
                if (method.Description != null)
                {
                    stringBuilder.AppendLine(StringResolver.Resolve(539497370) + method.Name + StringResolver.Resolve(539497354) + method.Description + StringResolver.Resolve(539593483));
                }
                else
                {
                    // When the owner's hgx() equals the resolved string, simpleName stays empty;
                    // otherwise it wraps the owner's display name, and the archived branch below
                    // adds an extra owner line.
                    bool flag1 = method.Owner.hgx() == StringResolver.Resolve(539497458);
                    string simpleName = flag1 ? string.Empty : StringResolver.Resolve(539567446) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539547273);
                    stringBuilder4.AppendLine();
                    stringBuilder5.AppendLine();
                    // Read-only members are joined into one shared line, each written as Path, a
                    // fragment and NameFormatter.ine(p), and that line is added identically to
                    // variants 4 and 5, not to 6.
                    if (method.Members.Any(p => p.IsReadOnly))
                    {
                        IEnumerable<string> source = method.Members.Where(p => p.IsReadOnly).Select(p => p.Path + StringResolver.Resolve(539500402) + NameFormatter.ine(p));
                        string str = StringResolver.Resolve(539497447) + string.Join(StringResolver.Resolve(539609530), source);
                        stringBuilder4.AppendLine(str);
                        stringBuilder5.AppendLine(str);
                    }
                    // Collects per-member fragments for this method alone; it is used only in the
                    // non-public branch below.
                    StringBuilder stringBuilder7 = new StringBuilder();
                    // Public methods, and all methods when OverwriteSubDiscipline is set, get the
                    // same extra fragment in all three opening lines.
                    stringBuilder4.Append(StringResolver.Resolve(539500240) + (method.IsPublic || this.settings.GetOverwriteSubDiscipline() ? StringResolver.Resolve(539497425) : string.Empty) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539593378) + method.Name + StringResolver.Resolve(539618521));
                    stringBuilder5.Append(StringResolver.Resolve(539497410) + (method.IsPublic || this.settings.GetOverwriteSubDiscipline() ? StringResolver.Resolve(539497425) : string.Empty) + StringResolver.Resolve(539497260) + simpleName + StringResolver.Resolve(539593378) + method.Name + StringResolver.Resolve(539497249));
                    stringBuilder6.Append(StringResolver.Resolve(539497236) + (method.IsPublic || this.settings.GetOverwriteSubDiscipline() ? StringResolver.Resolve(539497425) : string.Empty) + StringResolver.Resolve(539497219) + method.Name + StringResolver.Resolve(539618521));
                    // Stays true if every member carries a Message, meaning no parameter was
                    // written; later steps use this to choose their separators.
                    bool flag2 = true;
                    foreach (OperationContext operation in method.Members)
                    {
                        // A member with a Message is reported as a line in the main text and is
                        // left out of all three parameter lists and out of stringBuilder7.
                        if (operation.Message != null)
                        {
                            stringBuilder.AppendLine(StringResolver.Resolve(539497330) + operation.Path + StringResolver.Resolve(539569355) + method.Name + StringResolver.Resolve(539497304) + operation.Message + StringResolver.Resolve(539593483));
                        }
                        else
                        {
                            if (!flag2)
                            {
                                stringBuilder4.Append(StringResolver.Resolve(539609530));
                                stringBuilder6.Append(StringResolver.Resolve(539609530));
                                stringBuilder5.Append(StringResolver.Resolve(539609530));
                            }
                            flag2 = false;
                            DisplayNameFormatter.FormatDisplayName(operation.Handler);
                            stringBuilder4.Append(DisplayNameFormatter.FormatDisplayName(operation.Handler) + StringResolver.Resolve(539593378) + operation.Path);
                            stringBuilder6.Append(DisplayNameFormatter.FormatDisplayName(operation.Handler) + StringResolver.Resolve(539593378) + operation.Path);
                            stringBuilder5.Append(DisplayNameFormatter.FormatDisplayName(operation.Handler) + StringResolver.Resolve(539593378) + operation.Path);
                            stringBuilder7.Append(StringResolver.Resolve(539497150) + (func(operation) ? StringResolver.Resolve(539500019) : string.Empty) + StringResolver.Resolve(539500006) + operation.Path + StringResolver.Resolve(539497126) + operation.Path + StringResolver.Resolve(539592916));
                        }
                    }
                    // With export allowed, variant 4 gets one of two endings depending on whether
                    // any parameter was already written, which keeps the list correctly separated
                    // in both cases.
                    if (method.AllowExport)
                    {
                        stringBuilder7.Append(StringResolver.Resolve(539497116));
                        stringBuilder4.Append(flag2 ? StringResolver.Resolve(539497171) : StringResolver.Resolve(539497200));
                    }
                    stringBuilder4.AppendLine(StringResolver.Resolve(539497016));
                    stringBuilder5.AppendLine(StringResolver.Resolve(539497016));
                    // Only variant 6 gets a trailing separator, and only when at least one
                    // parameter came before it.
                    if (!flag2)
                        stringBuilder6.Append(StringResolver.Resolve(539609530));
                    stringBuilder6.AppendLine(StringResolver.Resolve(539497004) + simpleName + StringResolver.Resolve(539497077));
                    // A public method gets the same single line in all three variants; the
                    // per-member fragments in stringBuilder7 are then unused.
                    if (method.IsPublic)
                    {
                        string str = StringResolver.Resolve(539497056) + method.Name + StringResolver.Resolve(539496884);
                        stringBuilder4.AppendLine(str);
                        stringBuilder5.AppendLine(str);
                        stringBuilder6.AppendLine(str);
                    }
                    else
                    {
                        string str1 = StringResolver.Resolve(539496845) + method.Name + StringResolver.Resolve(539496954) + stringBuilder7.ToString();
                        // The extra fragment is present only when NotifyOnComplete is set, and
                        // only variant 5 and its non-archived owner line use it.
                        string str2 = this.settings.GetNotifyOnComplete() ? StringResolver.Resolve(539496945) : string.Empty;
                        // Archived and non-archived methods wrap str1 differently in variants 4
                        // and 5; the archived form adds the owner line only when flag1 is false.
                        if (method.IsArchived)
                        {
                            stringBuilder4.AppendLine(StringResolver.Resolve(539496925) + str1 + StringResolver.Resolve(539499986));
                            stringBuilder5.AppendLine(StringResolver.Resolve(539496742) + str2 + str1 + StringResolver.Resolve(539499986));
                            if (!flag1)
                            {
                                stringBuilder4.AppendLine(StringResolver.Resolve(539496804) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539496786) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539496623));
                                stringBuilder5.AppendLine(StringResolver.Resolve(539496804) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539496786) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539496623));
                            }
                        }
                        else
                        {
                            stringBuilder4.AppendLine(StringResolver.Resolve(539496675) + str1 + StringResolver.Resolve(539573034));
                            stringBuilder5.AppendLine(StringResolver.Resolve(539496675) + str1 + StringResolver.Resolve(539573034));
                            stringBuilder4.AppendLine(StringResolver.Resolve(539496651) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539496494));
                            if (this.settings.GetNotifyOnComplete())
                                stringBuilder5.AppendLine(StringResolver.Resolve(539496476) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539496564) + str2 + StringResolver.Resolve(539496555));
                            else
                                stringBuilder5.AppendLine(StringResolver.Resolve(539496476) + DisplayNameFormatter.FormatDisplayName(method.Owner) + StringResolver.Resolve(539496494));
                        }
                        // Variant 6 always uses the non-archived wrapping of str1 and marks
                        // archiving only by the fragment in its second line.
                        stringBuilder6.AppendLine(StringResolver.Resolve(539496675) + str1 + StringResolver.Resolve(539573034));
                        stringBuilder6.AppendLine(StringResolver.Resolve(539496539) + (method.IsArchived ? StringResolver.Resolve(539496513) : string.Empty) + simpleName + StringResolver.Resolve(539498421));
                    }
                    // Every method that reaches the variants closes each of them with the same
                    // fragment, even when that variant is never written.
                    stringBuilder4.AppendLine(StringResolver.Resolve(539499623));
                    stringBuilder5.AppendLine(StringResolver.Resolve(539499623));
                    stringBuilder6.AppendLine(StringResolver.Resolve(539499623));
                }
            }
            // Each variant is gated on its own, so the output can contain none, some or all of
            // them, always in the order 4, 6, 5; variant 4 is appended without a trailing line
            // break.
            if (this.settings.GetUseDefaultDiscipline())
                stringBuilder.Append(stringBuilder4.ToString());
            if (this.settings.GetOverwriteDiscipline())
                stringBuilder.AppendLine(stringBuilder6.ToString());
            if (this.settings.GetUseDefaultSubDiscipline())
                stringBuilder.AppendLine(stringBuilder5.ToString());
            // The closing fragment and the two lines after it are written only after all of the
            // assembled text has gone to imi.
            stringBuilder.AppendLine(StringResolver.Resolve(539498380));
            this.imi.WriteLine(stringBuilder);
            this.imi.WriteLine(StringResolver.Resolve(539498489));
            this.imi.WriteLine(StringResolver.Resolve(539498480));
        }
    }

    public override void WriteEnum(Type type)
    {
        // When drawings are included, no enum is written at all.
        if (this.settings.GetIncludeDrawings())
            return;
        // GetProjectName is split into namespace prefixes, and enums inside any of them are
        // skipped. An empty piece, such as one produced by a trailing separator, matches every
        // namespace, because StartsWith with an empty string returns true.
        if (!string.IsNullOrWhiteSpace(this.settings.GetProjectName()) && this.settings.GetProjectName().Split(new[] { StringResolver.Resolve(539545643) }, StringSplitOptions.None).Any(prefix => type.Namespace.StartsWith(prefix)))
            return;
        this.imi.WriteLine(StringResolver.Resolve(539498449));
        this.imi.WriteLine(StringResolver.Resolve(539498340) + this.GetEnumTypeName(type) + StringResolver.Resolve(539498320));
        // Public static members of an enum type are its named values; each one is written with its
        // value converted to the enumeration's underlying type.
        foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Static))
        {
            // Enum.Parse turns the member name back into the enum value, and ChangeType converts
            // it to the underlying numeric type; for a byte-based enum with B = 2, the line shows
            // 2.
            object result = Convert.ChangeType(Enum.Parse(type, member.Name), Enum.GetUnderlyingType(type));
            this.imi.WriteLine(StringResolver.Resolve(539498310) + member.Name + StringResolver.Resolve(539500402) + result.ToString() + StringResolver.Resolve(539574497));
        }
        this.imi.WriteLine(StringResolver.Resolve(539498173));
    }

    public override void WriteClass(Type type, Dictionary<string, string> namespaceMappings = null)
    {
        // Stream, the ReplaceExisting setting and the project-name prefixes each stop the class
        // from being written before any output starts.
        if (type == typeof(Stream))
            return;
        if (this.settings.GetReplaceExisting())
            return;
        if (!string.IsNullOrWhiteSpace(this.settings.GetProjectName()) && this.settings.GetProjectName().Split(new[] { StringResolver.Resolve(539545643) }, StringSplitOptions.None).Any(prefix => type.Namespace.StartsWith(prefix)))
            return;
        // The mappings are passed through to both name and member lookups, so the same renaming
        // applies to the header and to the members.
        string str = this.GetClassTypeName(type, namespaceMappings);
        this.imi.WriteLine(StringResolver.Resolve(539498449));
        this.imi.WriteLine(StringResolver.Resolve(539500361) + str + StringResolver.Resolve(539498320));
        // A new empty set is created for each class and is not kept, so nothing added to it during
        // the call carries over to the next class.
        foreach (OperationContext operation in this.GetClassMembers(type, namespaceMappings, new HashSet<string>()))
        {
            // A disabled member with a message gets a single line with that message; collection
            // members get their own form; all other members use the general form below.
            if (operation.Message != null && !operation.IsEnabled)
                this.imi.WriteLine(StringResolver.Resolve(539498163) + DisplayNameFormatter.FormatDisplayName(operation.Handler) + StringResolver.Resolve(539593378) + operation.Path + StringResolver.Resolve(539498141) + operation.Message);
            else if (operation.Handler.hgq == MemberKind.Collection)
                this.imi.WriteLine(StringResolver.Resolve(539498116) + DisplayNameFormatter.FormatDisplayName(operation.Handler) + StringResolver.Resolve(539593378) + operation.Path + StringResolver.Resolve(539498226));
            else
            {
                // An enabled member writes two message lines ahead of its declaration; the message
                // is inserted as it is, even when it is null.
                if (operation.IsEnabled)
                {
                    OperationContext copy = operation;
                    copy.IsVisible = false;
                    this.imi.WriteLine(StringResolver.Resolve(539498197) + operation.Message + StringResolver.Resolve(539498177));
                    this.imi.WriteLine(StringResolver.Resolve(539498033) + operation.Message + StringResolver.Resolve(539498074));
                }
                // A member that is not visible gets an extra line written directly before its
                // declaration.
                if (!operation.IsVisible)
                    this.imi.WriteLine(StringResolver.Resolve(539498064));
                // KeepHistory chooses between two endings for the declaration line.
                this.imi.WriteLine(StringResolver.Resolve(539500240) + DisplayNameFormatter.FormatDisplayName(operation.Handler) + StringResolver.Resolve(539593378) + operation.Path + (this.settings.GetKeepHistory() ? StringResolver.Resolve(539497895) : StringResolver.Resolve(539573034)));
            }
        }
        this.imi.WriteLine(StringResolver.Resolve(539498173));
    }

    private void WriteHeader(HashSet<string> ext)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // The first line includes the current local time in the resolved format and the project
        // code, so two runs give different headers.
        stringBuilder.AppendLine(StringResolver.Resolve(539497874) + DateTime.Now.ToString(StringResolver.Resolve(539497982)) + StringResolver.Resolve(539497956) + this.settings.GetProjectCode() + StringResolver.Resolve(539593483));
        // Four fixed entries come first, then the optional ones controlled by settings, then four
        // more fixed ones, then the project-name prefixes, and finally the caller's ext entries.
        List<string> stringList = new List<string>()
        {
            StringResolver.Resolve(539497943),
            StringResolver.Resolve(539497930),
            StringResolver.Resolve(539497769),
            StringResolver.Resolve(539497734)
        };
        if (this.settings.GetUseDefaultSubDiscipline())
            stringList.Add(StringResolver.Resolve(539497840));
        if (this.settings.GetNotifyOnComplete())
            stringList.Add(StringResolver.Resolve(539497811));
        stringList.Add(StringResolver.Resolve(539497661));
        stringList.Add(StringResolver.Resolve(539497638));
        stringList.Add(StringResolver.Resolve(539497608));
        stringList.Add(StringResolver.Resolve(539497706));
        if (!string.IsNullOrWhiteSpace(this.settings.GetProjectName()))
        {
            var extra = this.settings.GetProjectName().Split(new[] { StringResolver.Resolve(539545643) }, StringSplitOptions.None).ToList<string>();
            stringList.AddRange(extra);
        }
        if (ext != null)
        {
            stringList.AddRange(ext);
        }

        // Distinct makes an entry that appears in more than one source, such as a prefix that is
        // also in ext, get written only once.
        foreach (string str in stringList.Distinct<string>())
            stringBuilder.AppendLine(StringResolver.Resolve(539497683) + str + StringResolver.Resolve(539573034));
        // A null or empty sub-discipline value falls back to a resolved default, so this line is
        // always written.
        string str1 = string.IsNullOrEmpty(this.settings.GetSubDisciplineValue()) ? StringResolver.Resolve(539497670) : this.settings.GetSubDisciplineValue();
        stringBuilder.AppendLine(StringResolver.Resolve(539497526) + str1 + StringResolver.Resolve(539497508));
        // Write is used instead of WriteLine, so the builder's last line break is the only one at
        // the end of the header.
        this.imi.Write(stringBuilder);
    }
}
