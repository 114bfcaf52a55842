/*
 * Writes generated code text to the base class's writer `str`, under the control of
 * GeneratorOptions. WriteServiceContract is the main path. It writes the header through
 * WriteHeader, then builds the whole class body in one StringBuilder and writes it in a single
 * call. That body holds the field declarations, one constructor and one fill method per
 * ItemSequence group, and up to three method bodies per ImportRequest, which are built side by
 * side in separate builders. WriteEnum and WriteClass write type definitions straight to `str` and
 * skip types under ExternalNamespaces(). WriteEpilogue writes the closing lines and then hands
 * over to the base.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System;
using System.Reflection;
using System.Text;

internal sealed class ProxyCodeWriter : CodeWriterBase
{
	/// <summary>
	/// Read by every writing method; it decides which sections, modifiers and method kinds appear.
	/// </summary>
	private readonly GeneratorOptions options;

	/// <summary>
	/// Optional. When it is null, or lul() is false, no resolver text is placed before the sync and
	/// async methods.
	/// </summary>
	private NameResolver? nameResolver;

	public ProxyCodeWriter(GeneratorOptions opts, Stream stream, NameResolver? completedHandler)
		: base(stream, leaveOpen: false)
	{
		options = opts;
		// Version is filled from the options when the writer is built, so it is set before any
		// Write call.
		Version = opts.SchemaVersion();
		nameResolver = completedHandler;
	}

	public override void WriteEpilogue()
	{
		// The closing text written here is skipped when IncludeFileHeader() is set. This matches
		// WriteServiceContract, which then writes only the header.
		if (!options.IncludeFileHeader())
		{
			str.WriteLine(StringTable.qlt(-1170468817));
		}
		str.WriteLine(StringTable.qlt(-1170411866));
		// The base epilogue runs only after this class's closing lines have been written.
		base.WriteEpilogue();
	}

	/// <summary>
	/// Writes nothing. The header comes from WriteHeader, which WriteServiceContract calls.
	/// </summary>
	protected override void WriteTypeHeader(HashSet<string>? nsspFilterKeys, string typeGuidFilterKey, Type filteringType, bool param11)
	{
	}

	/// <summary>
	/// Three bodies are built for each schema field: stringBuilder2, stringBuilder3 and
	/// stringBuilder4. The option flags GenerateSyncMethods, GenerateCallbackMethods and GenerateAsyncMethods then decide which of them reach the
	/// output, in that fixed order, after the fill section.
	/// </summary>
	protected override void WriteServiceContract(string schemaName, IEnumerable<ImportRequest> schemaFields, List<ItemSequence> classOrFills, HashSet<string>? fieldFilter)
	{
		// With IncludeFileHeader() set, only the header is written. No contract body follows.
		if (options.IncludeFileHeader())
		{
			WriteHeader();
			return;
		}
		WriteHeader(fieldFilter);
		StringBuilder stringBuilder = new StringBuilder();
		// The suffixed name is used both for the class declaration and for the constructors built
		// in WriteFilterSection.
		schemaName += StringTable.qlt(-1170468803);
		// The two branches differ only in the trailing text after the class name.
		if (options.IncludeSchemaVersion())
		{
			stringBuilder.AppendLine(StringTable.qlt(-1170468816) + schemaName + StringTable.qlt(-1170468837));
		}
		else
		{
			stringBuilder.AppendLine(StringTable.qlt(-1170468816) + schemaName + StringTable.qlt(-1170468770));
		}
		stringBuilder.AppendLine(StringTable.qlt(-1170468681) + stq + StringTable.qlt(-1170468715));
		// The default name equals GetIndexedName(0). With more than one group a different name is
		// used and gets an extra line. It is passed on as `filtering` and as the first format
		// argument of text5.
		string text = StringTable.qlt(-1170468628);
		if (classOrFills.Count > 1)
		{
			text = StringTable.qlt(-1170468613);
			stringBuilder.AppendLine(StringTable.qlt(-1170468667) + text + StringTable.qlt(-1170385483));
		}
		WriteFilterSection(stringBuilder, schemaName, classOrFills, text);
		StringBuilder stringBuilder2 = new StringBuilder();
		StringBuilder stringBuilder3 = new StringBuilder();
		StringBuilder stringBuilder4 = new StringBuilder();
		foreach (ImportRequest schemaField in schemaFields)
		{
			// Requests with `ich` set add only one line to the main body, built from `icc` and
			// `ich`, and get no methods.
			if (schemaField.ich != null)
			{
				stringBuilder.AppendLine(StringTable.qlt(-1170468043) + schemaField.icc + StringTable.qlt(-1170468091) + schemaField.ich + StringTable.qlt(-1170372179));
				continue;
			}
			// flag marks one particular return type by full name. For it, text2 is empty and the
			// typed lines for icf requests are not written.
			bool flag = schemaField.icg.GetFullName() == StringTable.qlt(-1170467987);
			string text2 = (flag ? string.Empty : (StringTable.qlt(-1170385983) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170417911)));
			stringBuilder2.AppendLine();
			stringBuilder4.AppendLine();
			// The resolver receives the name and the count of entries without `nsv`, which are
			// exactly the entries that become parameters below. Its text goes only into the
			// builders whose kind is enabled. The callback builder never receives it.
			if (options.lul() && nameResolver != null)
			{
				int num = schemaField.icd.Count((Entry field) => field.nsv == null);
				string? text3 = nameResolver.jop(schemaField.icc, num);
				if (text3 != null)
				{
					if (options.GenerateAsyncMethods())
					{
						stringBuilder4.Append(text3);
					}
					if (options.GenerateSyncMethods())
					{
						stringBuilder2.Append(text3);
					}
				}
			}
			// Collects one text piece per parameter. It feeds the body template text5 and is not
			// used in the ice branch.
			StringBuilder stringBuilder5 = new StringBuilder();
			// The three signatures share one rule: the extra modifier appears when the request has
			// `ice` set or ForceVisible() is on.
			stringBuilder2.Append(StringTable.qlt(-1170467998) + ((schemaField.ice || options.ForceVisible()) ? StringTable.qlt(-1170467982) : string.Empty) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170372156) + schemaField.icc + StringTable.qlt(-1170404657));
			stringBuilder4.Append(StringTable.qlt(-1170468029) + ((schemaField.ice || options.ForceVisible()) ? StringTable.qlt(-1170467982) : string.Empty) + StringTable.qlt(-1170467923) + text2 + StringTable.qlt(-1170372156) + schemaField.icc + StringTable.qlt(-1170467934));
			stringBuilder3.Append(StringTable.qlt(-1170467915) + ((schemaField.ice || options.ForceVisible()) ? StringTable.qlt(-1170467982) : string.Empty) + StringTable.qlt(-1170467964) + schemaField.icc + StringTable.qlt(-1170404657));
			// flag2 stays true until the first real parameter is written, so separators go only
			// between parameters.
			bool flag2 = true;
			foreach (Entry field2 in schemaField.icd)
			{
				// Entries with `nsv` are not parameters. They write a line into the main body, so
				// that line appears before all method bodies.
				if (field2.nsv != null)
				{
					stringBuilder.AppendLine(StringTable.qlt(-1170467949) + field2.nst + StringTable.qlt(-1170384363) + schemaField.icc + StringTable.qlt(-1170467847) + field2.nsv + StringTable.qlt(-1170372179));
					continue;
				}
				if (!flag2)
				{
					stringBuilder2.Append(StringTable.qlt(-1170359282));
					stringBuilder3.Append(StringTable.qlt(-1170359282));
					stringBuilder4.Append(StringTable.qlt(-1170359282));
				}
				flag2 = false;
				TypeNames.GetName(field2.nsu);
				stringBuilder2.Append(TypeNames.GetName(field2.nsu) + StringTable.qlt(-1170372156) + field2.nst);
				stringBuilder3.Append(TypeNames.GetName(field2.nsu) + StringTable.qlt(-1170372156) + field2.nst);
				stringBuilder4.Append(TypeNames.GetName(field2.nsu) + StringTable.qlt(-1170372156) + field2.nst);
				// IsSimpleValueField adds an extra token for plain value parameters.
				// BuildFillMethods uses the same rule.
				stringBuilder5.Append(StringTable.qlt(-1170467873) + (IsSimpleValueField(field2) ? StringTable.qlt(-1170468313) : string.Empty) + StringTable.qlt(-1170468294) + field2.nst + StringTable.qlt(-1170468303) + field2.nst + StringTable.qlt(-1170372074));
			}
			// With icj set, only the sync signature and the parameter text get the extra part. Its
			// leading separator depends on whether any parameter came before it.
			if (schemaField.icj)
			{
				stringBuilder5.Append(StringTable.qlt(-1170468345));
				stringBuilder2.Append(flag2 ? StringTable.qlt(-1170468258) : StringTable.qlt(-1170468229));
			}
			stringBuilder2.AppendLine(StringTable.qlt(-1170468189));
			stringBuilder4.AppendLine(StringTable.qlt(-1170468189));
			// The callback signature always gets one more trailing parameter. For example, with
			// two parameters a separator follows the second one, and with none the extra parameter
			// is written directly.
			if (!flag2)
			{
				stringBuilder3.Append(StringTable.qlt(-1170359282));
			}
			stringBuilder3.AppendLine(StringTable.qlt(-1170468169) + text2 + StringTable.qlt(-1170468128));
			// For ice requests all three bodies get the same single line and skip the template.
			if (schemaField.ice)
			{
				string text4 = StringTable.qlt(-1170468149) + schemaField.icc + StringTable.qlt(-1170467521);
				stringBuilder2.AppendLine(text4);
				stringBuilder4.AppendLine(text4);
				stringBuilder3.AppendLine(text4);
			}
			else
			{
				string text5 = string.Format(StringTable.qlt(-1170467560), text, schemaField.icc, stringBuilder5);
				// text6 is empty unless UseCancellationToken() is set. Only the async body uses
				// it.
				string text6 = (options.UseCancellationToken() ? StringTable.qlt(-1170467484) : string.Empty);
				// icf and non-icf requests differ only in the sync and async bodies. The callback
				// body always uses the non-icf template, with an extra token when icf is set.
				if (schemaField.icf)
				{
					stringBuilder2.AppendLine(StringTable.qlt(-1170467472) + text5 + StringTable.qlt(-1170467399));
					stringBuilder4.AppendLine(StringTable.qlt(-1170467408) + text6 + text5 + StringTable.qlt(-1170467399));
					if (!flag)
					{
						stringBuilder2.AppendLine(StringTable.qlt(-1170467378) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170467364) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170467783));
						stringBuilder4.AppendLine(StringTable.qlt(-1170467378) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170467364) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170467783));
					}
				}
				else
				{
					stringBuilder2.AppendLine(StringTable.qlt(-1170467763) + text5 + StringTable.qlt(-1170385483));
					stringBuilder4.AppendLine(StringTable.qlt(-1170467763) + text5 + StringTable.qlt(-1170385483));
					stringBuilder2.AppendLine(StringTable.qlt(-1170467755) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170467656));
					if (options.UseCancellationToken())
					{
						stringBuilder4.AppendLine(StringTable.qlt(-1170467706) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170467586) + text6 + StringTable.qlt(-1170467595));
					}
					else
					{
						stringBuilder4.AppendLine(StringTable.qlt(-1170467706) + TypeNames.GetName(schemaField.icg) + StringTable.qlt(-1170467656));
					}
				}
				stringBuilder3.AppendLine(StringTable.qlt(-1170467763) + text5 + StringTable.qlt(-1170385483));
				stringBuilder3.AppendLine(StringTable.qlt(-1170467643) + (schemaField.icf ? StringTable.qlt(-1170467029) : string.Empty) + text2 + StringTable.qlt(-1170467009));
			}
			stringBuilder2.AppendLine(StringTable.qlt(-1170467050));
			stringBuilder4.AppendLine(StringTable.qlt(-1170467050));
			stringBuilder3.AppendLine(StringTable.qlt(-1170467050));
		}
		// The sync body is appended without a trailing newline, while the callback and async
		// bodies each add one.
		if (options.GenerateSyncMethods())
		{
			stringBuilder.Append(stringBuilder2.ToString());
		}
		if (options.GenerateCallbackMethods())
		{
			stringBuilder.AppendLine(stringBuilder3.ToString());
		}
		if (options.GenerateAsyncMethods())
		{
			stringBuilder.AppendLine(stringBuilder4.ToString());
		}
		stringBuilder.AppendLine(StringTable.qlt(-1170466964));
		// The whole class is written in one call, followed by two closing lines.
		str.WriteLine(stringBuilder);
		str.WriteLine(StringTable.qlt(-1170466951));
		str.WriteLine(StringTable.qlt(-1170466960));
	}

	/// <summary>
	/// True only when czn is 0, czm and czk are both false, and the type's name differs from both
	/// names in xu_NotEquals.
	/// </summary>
	private static bool IsSimpleValueField(Entry field)
	{
		if (field.nsu.czn == 0 && !field.nsu.czm && !field.nsu.czk && xu_NotEquals(field))
		{
			return true;
		}
		return false;
	}

	private static bool xu_NotEquals(Entry field)
	{
		// The comparison uses the display name from TypeNames.GetName, not the Type itself.
		return TypeNames.GetName(field.nsu) != StringTable.qlt(-1170466991) && TypeNames.GetName(field.nsu) != StringTable.qlt(-1170466908);
	}

	/// <summary>
	/// Index 0 and negative values give the default name. Larger values are formatted one higher,
	/// so index 1 gives 2 and index 2 gives 3.
	/// </summary>
	private static string GetIndexedName(int index)
	{
		if (index <= 0)
		{
			return StringTable.qlt(-1170468628);
		}
		return string.Format(StringTable.qlt(-1170466891), index + 1);
	}

	private void WriteFilterSection(StringBuilder sb, string sn, List<ItemSequence> classOrFills, string filtering)
	{
		// The parts are built in one order and written in another: declarations, then
		// constructors, then a closing line and a blank line, then fill methods.
		string text = BuildFieldDeclarations(classOrFills);
		string text2 = BuildFillMethods(classOrFills);
		string text3 = BuildConstructors(sn, classOrFills, filtering);
		sb.AppendLine(text).Append(text3).AppendLine(StringTable.qlt(-1170466943))
			.AppendLine()
			.Append(text2);
	}

	private string BuildConstructors(string sn, List<ItemSequence> classOrFills, string filtering)
	{
		bool flag = default;
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		// The assignment of `filtering` is added to constructor bodies only when there is more
		// than one group.
		bool flag2 = classOrFills.Count > 1;
		for (int i = 0; i < classOrFills.Count; i++)
		{
			ItemSequence itemSequence = classOrFills[i];
			stringBuilder2.Append(StringTable.qlt(-1170467998) + sn + StringTable.qlt(-1170404657));
			// The body builder is reused, so it is cleared for each group. The parameter-list
			// builder collects all constructors.
			stringBuilder.Clear();
			flag = true;
			foreach (Entry field in itemSequence.Items)
			{
				if (!flag)
				{
					stringBuilder2.Append(StringTable.qlt(-1170359282));
				}
				flag = false;
				stringBuilder2.Append(TypeNames.GetName(field.nsu) + StringTable.qlt(-1170372156) + field.nst);
				stringBuilder.AppendLine(StringTable.qlt(-1170466840) + field.nst + StringTable.qlt(-1170466819) + field.nst + StringTable.qlt(-1170385483));
			}
			// When the group has items, a separator follows the last one, because each ending
			// below continues the parameter list. With no items none is written.
			if (!flag)
			{
				stringBuilder2.Append(StringTable.qlt(-1170359282));
			}
			// Only one constructor ending is chosen, with options checked in this order: UseBaseConstructor, then
			// a non-empty BaseConstructorArguments(), then UseCancellationToken, then the default.
			if (options.UseBaseConstructor())
			{
				stringBuilder2.AppendLine(StringTable.qlt(-1170466829));
			}
			else if (!string.IsNullOrEmpty(options.BaseConstructorArguments()))
			{
				stringBuilder2.AppendLine(StringTable.qlt(-1170467305) + options.BaseConstructorArguments() + StringTable.qlt(-1170467255));
			}
			else if (options.UseCancellationToken())
			{
				stringBuilder2.AppendLine(StringTable.qlt(-1170467236));
				// Only this ending adds a line to the constructor body as well as to its
				// signature.
				stringBuilder.AppendLine(StringTable.qlt(-1170467179));
			}
			else
			{
				stringBuilder2.AppendLine(StringTable.qlt(-1170467086)).AppendLine(StringTable.qlt(-1170462426));
			}
			if (flag2)
			{
				string text = GetIndexedName(i);
				// For example, the second group (i = 1) assigns the name GetIndexedName(1)
				// produces, which is formatted with 2.
				stringBuilder.AppendLine(StringTable.qlt(-1170462405) + filtering + StringTable.qlt(-1170466819) + text + StringTable.qlt(-1170385483));
			}
			stringBuilder2.Append(stringBuilder).AppendLine(StringTable.qlt(-1170467050))
				.AppendLine();
		}
		return stringBuilder2.ToString();
	}

	private string BuildFieldDeclarations(List<ItemSequence> classOrFills)
	{
		// Declarations are de-duplicated by the pair of GetSourceType() type and name. A field that appears
		// in several groups is declared once, in first-seen order.
		HashSet<(Type Type, string Name)> hashSet = new HashSet<(Type, string)>();
		StringBuilder stringBuilder = new StringBuilder();
		foreach (Entry field in classOrFills.SelectMany((ItemSequence cof) => cof.Items))
		{
			(Type, string) item = (field.nsu.GetSourceType(), field.nst);
			if (!hashSet.Contains(item))
			{
				stringBuilder.AppendLine(StringTable.qlt(-1170462415) + TypeNames.GetName(field.nsu) + StringTable.qlt(-1170462434) + field.nst + StringTable.qlt(-1170385483));
				hashSet.Add(item);
			}
		}
		if (options.UseCancellationToken())
		{
			// The extra declaration comes after all group fields, once, however many groups there
			// are.
			stringBuilder.AppendLine(StringTable.qlt(-1170462443));
		}
		return stringBuilder.ToString();
	}

	private static string BuildFillMethods(List<ItemSequence> classOrFills)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// One fill method per group, named by GetIndexedName, so group 0 gets the default name.
		// Each item adds a line, with the same extra token rule as method parameters.
		for (int i = 0; i < classOrFills.Count; i++)
		{
			string text = GetIndexedName(i);
			stringBuilder.AppendLine(StringTable.qlt(-1170462396) + text + StringTable.qlt(-1170462302)).AppendLine(StringTable.qlt(-1170462322))
				.AppendLine(StringTable.qlt(-1170462332));
			foreach (Entry field in classOrFills[i].Items)
			{
				string text2 = (IsSimpleValueField(field) ? StringTable.qlt(-1170468313) : string.Empty);
				stringBuilder.AppendLine().AppendLine(StringTable.qlt(-1170462269) + text2 + StringTable.qlt(-1170468294) + field.nst + StringTable.qlt(-1170462677) + field.nst + StringTable.qlt(-1170467399));
			}
			stringBuilder.AppendLine(StringTable.qlt(-1170462688)).AppendLine(StringTable.qlt(-1170467050))
				.AppendLine();
		}
		return stringBuilder.ToString();
	}

	public override void WriteEnum(Type type)
	{
		// Enums are skipped when SkipEnums() is set, or when their namespace starts with any prefix in
		// the ExternalNamespaces() list. This check assumes type.Namespace is not null.
		if (options.SkipEnums() || (!string.IsNullOrWhiteSpace(options.ExternalNamespaces()) && options.ExternalNamespaces().Split(new string[1] { StringTable.qlt(-1170418261) }, StringSplitOptions.None).Any((string n) => type.Namespace.StartsWith(n))))
		{
			return;
		}
		str.WriteLine(StringTable.qlt(-1170462708));
		str.WriteLine(StringTable.qlt(-1170462529) + GetTypeName(type) + StringTable.qlt(-1170462581));
		foreach (MemberInfo field in type.GetMembers(BindingFlags.Static | BindingFlags.Public))
		{
			// This assumes every public static member is an enum value. The value is written
			// in the enum's underlying type.
			object num = Convert.ChangeType(Enum.Parse(type, field.Name), Enum.GetUnderlyingType(type));
			// For example, a member with underlying value 3 is written with the number 3, not with
			// its name.
			str.WriteLine(StringTable.qlt(-1170462591) + field.Name + StringTable.qlt(-1170466819) + num + StringTable.qlt(-1170375431));
		}
		str.WriteLine(StringTable.qlt(-1170462568));
	}

	public override void WriteClass(Type type, Dictionary<string, string>? fieldsRenamingMap = null)
	{
		// Stream is never emitted. The other skip rules are the same as for enums, except that
		// SkipTypes() replaces SkipEnums().
		if (type == typeof(Stream) || options.SkipTypes() || (!string.IsNullOrWhiteSpace(options.ExternalNamespaces()) && options.ExternalNamespaces().Split(new string[1] { StringTable.qlt(-1170418261) }, StringSplitOptions.None).Any((string n) => type.Namespace.StartsWith(n))))
		{
			return;
		}
		// Built before anything is written. If the checks above return early, nothing at all
		// reaches the stream.
		string text = GetTypeDeclaration(type, fieldsRenamingMap);
		str.WriteLine(StringTable.qlt(-1170462708));
		str.WriteLine(StringTable.qlt(-1170468816) + text + StringTable.qlt(-1170462581));
		// Each call passes a new empty set to sul, so nothing carries over between classes.
		foreach (Entry item in sul(type, fieldsRenamingMap, new HashSet<string>()))
		{
			// Three cases, checked in order: an `nsv` value without `nsx`, then kind sfk, then all
			// other entries.
			if (item.nsv != null && !item.nsx)
			{
				str.WriteLine(StringTable.qlt(-1170462482) + TypeNames.GetName(item.nsu) + StringTable.qlt(-1170372156) + item.nst + StringTable.qlt(-1170462472) + item.nsv);
			}
			else if (item.nsu.czn == TypeKind.sfk)
			{
				str.WriteLine(StringTable.qlt(-1170462497) + TypeNames.GetName(item.nsu) + StringTable.qlt(-1170372156) + item.nst + StringTable.qlt(-1170461907));
			}
			else
			{
				if (item.nsx)
				{
					// This changes the entry itself, so the following check always writes its
					// extra line for `nsx` entries.
					item.nsw = false;
					str.WriteLine(StringTable.qlt(-1170461904) + item.nsv + StringTable.qlt(-1170461924));
					str.WriteLine(StringTable.qlt(-1170461844) + item.nsv + StringTable.qlt(-1170461771));
				}
				if (!item.nsw)
				{
					str.WriteLine(StringTable.qlt(-1170461813));
				}
				// UseProperties() only changes the text after the member name.
				str.WriteLine(StringTable.qlt(-1170467998) + TypeNames.GetName(item.nsu) + StringTable.qlt(-1170372156) + item.nst + (options.UseProperties() ? StringTable.qlt(-1170461726) : StringTable.qlt(-1170385483)));
			}
		}
		str.WriteLine(StringTable.qlt(-1170462568));
	}

	private void WriteHeader(HashSet<string>? nsspFilterKeys = null)
	{
		// The header holds the local time at the moment of writing, so output differs between
		// runs.
		DateTime now = DateTime.Now;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendLine(StringTable.qlt(-1170461747) + now.ToString(StringTable.qlt(-1170461735)) + StringTable.qlt(-1170462145) + options.GeneratorName() + StringTable.qlt(-1170372179));
		List<string> list = new List<string>
		{
			StringTable.qlt(-1170462158),
			StringTable.qlt(-1170462203),
			StringTable.qlt(-1170462108),
			StringTable.qlt(-1170462143)
		};
		// The optional entries are placed between the fixed ones, so their position stays the same
		// in every run.
		if (options.GenerateAsyncMethods())
		{
			list.Add(StringTable.qlt(-1170462037));
		}
		if (options.UseCancellationToken())
		{
			list.Add(StringTable.qlt(-1170462066));
		}
		list.Add(StringTable.qlt(-1170462056));
		list.Add(StringTable.qlt(-1170461983));
		list.Add(StringTable.qlt(-1170462013));
		list.Add(StringTable.qlt(-1170461403));
		if (!string.IsNullOrWhiteSpace(options.ExternalNamespaces()))
		{
			List<string> collection = options.ExternalNamespaces().Split(new string[1] { StringTable.qlt(-1170418261) }, StringSplitOptions.None).ToList();
			list.AddRange(collection);
		}
		if (nsspFilterKeys != null)
		{
			list.AddRange(nsspFilterKeys);
		}
		// Distinct removes duplicates when the ExternalNamespaces() prefixes or filter keys repeat a fixed entry.
		// It keeps the order of first appearance.
		foreach (string item in list.Distinct())
		{
			stringBuilder.AppendLine(StringTable.qlt(-1170461426) + item + StringTable.qlt(-1170385483));
		}
		// When Namespace() is null or empty, a fixed default name is used.
		string text = (string.IsNullOrEmpty(options.Namespace()) ? StringTable.qlt(-1170461439) : options.Namespace());
		stringBuilder.AppendLine(StringTable.qlt(-1170461423) + text + StringTable.qlt(-1170461313));
		str.Write(stringBuilder);
	}
}
