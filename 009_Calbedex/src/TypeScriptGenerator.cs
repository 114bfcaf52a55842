/*
 * Turns a list of CLR types into generated source-text files, returned as FileLocation entries in
 * an ItemGroups. Generate splits the input into enums and other types. CreatePropDefFromType walks
 * each non-enum type recursively through its public fields and properties, sharing one class
 * dictionary and one enum dictionary keyed by FullName, so that each type is described once.
 * CreateParserResult then writes one file per class, plus an optional key file per class, and
 * CreateEnumDefsForGeneratedSpecs writes one file per enum. The prefix, reference, key and keyword
 * settings are read only while these files are being written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

sealed class TypeScriptGenerator
{
	/// <summary>
	/// Holds both the plain and the nullable form, so that ContainsIdentifierType matches either
	/// one directly.
	/// </summary>
	static readonly HashSet<Type> IdentifierTypes = new HashSet<Type> { typeof(Identifier2), typeof(Identifier2?) };

	/// <summary>
	/// When non-null, only classes and enums whose target type name starts with this value,
	/// ignoring case, get a file. Null disables the filter.
	/// </summary>
	string? _namePrefix;
	bool _emitKeys;
	/// <summary>
	/// Assigned by Generate and read when reference paths are built in CreateParserResult.
	/// </summary>
	TextReplacer _options;
	/// <summary>
	/// Prepended to each emitted class name while _usePrefix is true.
	/// </summary>
	readonly string _typeNameSpace = string.Empty;
	bool _usePrefix = true;
	bool _emitReferences = true;
	/// <summary>
	/// Inserted into the first line of every key file.
	/// </summary>
	string _keyKeyword = StringTable.kjf(1874164332);

	public string? GetNamePrefix()
	{
		return _namePrefix;
	}

	public void SetNamePrefix(string? value)
	{
		_namePrefix = value;
	}

	public bool GetUsePrefix()
	{
		return _usePrefix;
	}

	public void SetUsePrefix(bool value)
	{
		_usePrefix = value;
	}

	public bool GetEmitReferences()
	{
		return _emitReferences;
	}

	public void SetEmitReferences(bool value)
	{
		_emitReferences = value;
	}

	public bool GetEmitKeys()
	{
		return _emitKeys;
	}

	public void SetEmitKeys(bool value)
	{
		_emitKeys = value;
	}

	public string GetKeyKeyword()
	{
		return _keyKeyword;
	}

	public void SetKeyKeyword(string value)
	{
		_keyKeyword = value;
	}

	public TextReplacer GetOptions()
	{
		return _options;
	}

	private void SetOptions(TextReplacer value)
	{
		_options = value;
	}

	/// <summary>
	/// Enums are registered first, so enum descriptors reached later through properties are found
	/// in the same dictionary. Both dictionaries are shared across all input types, so a type
	/// reachable from several roots yields one descriptor.
	/// </summary>
	public ItemGroups Generate(TextReplacer options, List<Type> additionalTypes, Dictionary<string, string> nameOverrides)
	{
		// Must come before CreateParserResult, which reads GetOptions for relative reference
		// paths.
		SetOptions(options);
		Dictionary<string, EnumDescriptor> allEnumObjects = new();
		Dictionary<string, ClassDescriptor> allClassDefs = new();

		IEnumerable<Type> enumTypes = additionalTypes.Where(e => e.IsEnum);
		IEnumerable<Type> other = additionalTypes.Where(on => !on.IsEnum);

		foreach (var type in enumTypes)
		{
			CreateEnumDefFromType(type, allEnumObjects);
		}

		foreach (var type in other)
		{
			CreatePropDefFromType(type, allClassDefs, allEnumObjects, nameOverrides);
		}

		ItemGroups result = CreateParserResult(allClassDefs.Values.ToList());
		IEnumerable<FileLocation> enumFiles = CreateEnumDefsForGeneratedSpecs(allEnumObjects.Values.ToList());
		// Enum files are appended after the class and key files in the primary list.
		result.GetPrimaryItems().AddRange(enumFiles);
		return result;
	}

	/// <summary>
	/// Returns the cached descriptor when the type's FullName is already known. Returns null, and
	/// adds no dependency, for Stream, types without a FullName, names starting with a table
	/// prefix, abstract types and Identifier2. Dictionary types are replaced by their value type
	/// and collections by their item type before the lookup. For example, a List&lt;Order&gt;
	/// member resolves to Order's descriptor.
	/// </summary>
	private ClassDescriptor CreatePropDefFromType(Type objType, IDictionary<string, ClassDescriptor> allClassDefs,
		IDictionary<string, EnumDescriptor> allEnumObjects, IDictionary<string, string> nameOverrides)
	{
		if (SchemaWriterBase.IsDictionary(objType))
		{
			objType = SchemaWriterBase.UnwrapDictionaryValue(objType);
		}

		if (objType == typeof(Stream))
		{
			return null;
		}

		if (objType.FullName == null)
		{
			return null;
		}

		if (allClassDefs.ContainsKey(objType.FullName))
		{
			return allClassDefs[objType.FullName];
		}

		if (objType.FullName.StartsWith(StringTable.kjf(1874160834)))
		{
			return null;
		}

		if (objType.IsAbstract)
		{
			return null;
		}

		// After unwrapping, the cache is checked again. An uncached item type carries on through
		// the remaining steps in place of the collection.
		if (ContractFactory.IsCollectionType(objType))
		{
			objType = ContractFactory.GetCollectionItemType(objType);

			if (allClassDefs.ContainsKey(objType.FullName))
			{
				return allClassDefs[objType.FullName];
			}
		}

		if (objType == typeof(Identifier2))
		{
			return null;
		}

		// Fields come first, then properties, then base-type members. The first member seen with a
		// name wins, so a type's own member takes precedence over a base member with the same
		// name.
		ColumnDescriptor[] reflPropInfo = EnumerateSerializableMembers(objType).ToArray();
		Dictionary<string, ColumnDescriptor> props = new Dictionary<string, ColumnDescriptor>();
		foreach (var propInfo in reflPropInfo)
		{
			if (!props.ContainsKey(propInfo.Name))
			{
				props[propInfo.Name] = propInfo;
			}
		}

		// Dependencies are added to this list after it has been handed to the descriptor below.
		List<CacheKey> objDependencies = new List<CacheKey>();
		IOrderedEnumerable<ColumnDescriptor>
			orderedEnumerable = GetOrderByProps(props.Values);

		var propDef = new ClassDescriptor(objType, orderedEnumerable.ToArray(), objDependencies);
		// When IsSpecial reports true, each generic argument of the type is described as well.
		if (propDef.IsSpecial())
		{
			foreach (var argument in ContractFactory.GetGenericArgumentsOrNull(objType))
			{
				CreatePropDefFromType(argument, allClassDefs, allEnumObjects, nameOverrides);
			}
		}

		// Registration happens before the members are walked. A self-referencing or mutually
		// referencing member therefore hits the cache instead of recursing without end.
		if (!allClassDefs.ContainsKey(objType.FullName))
		{
			allClassDefs.Add(objType.FullName, propDef);
		}

		// Each member whose type is a reference type, a plain value type, a nullable simple type
		// or a collection is described recursively. Non-null results become dependencies.
		foreach (var obj in reflPropInfo.Where(on => on.ValueType.IsClass || ContractFactory.IsPlainValueType(on.ValueType) || on.IsNullableSimple() || ContractFactory.IsCollectionType(on.ValueType)))
		{
			ClassDescriptor? dep = null;

			// A Nullable<T> is described through T; for example, int? is looked up as int.
			if (obj.IsNullableSimple())
			{
				dep = CreatePropDefFromType(Nullable.GetUnderlyingType(obj.ValueType), allClassDefs, allEnumObjects,
					nameOverrides);
			}
			else if (obj.IsCollection())
			{
				Type itemType = ContractFactory.GetCollectionItemType(obj.ValueType);
				dep = CreatePropDefFromType(itemType, allClassDefs, allEnumObjects, nameOverrides);
			}
			else
			{
				dep = CreatePropDefFromType(obj.ValueType, allClassDefs, allEnumObjects, nameOverrides);
			}

			if (dep != null)
			{
				objDependencies.Add(new CacheKey(dep));
			}
		}

		// Enum members, and nullable enums through their single generic argument (Color? becomes
		// Color), become enum dependencies.
		foreach (var propInfo in reflPropInfo.Where(on => on.ValueType.IsEnum || on.IsNullableEnum()))
		{
			if (propInfo.IsNullableEnum())
			{
				var dep = CreateEnumDefFromType(propInfo.ValueType.GenericTypeArguments[0], allEnumObjects);
				if (dep != null)
				{
					objDependencies.Add(new CacheKey(dep));
				}
			}
			else
			{
				var dep = CreateEnumDefFromType(propInfo.ValueType, allEnumObjects);
				if (dep != null)
				{
					objDependencies.Add(new CacheKey(dep));
				}
			}
		}

		return propDef;
	}

	/// <summary>
	/// Members whose lowercased name equals a table string sort first, then those ending with it.
	/// The rest follow by canonicalized lowercase name, compared case-insensitively, so "b" and "a"
	/// come out as a, b.
	/// </summary>
	private static IOrderedEnumerable<ColumnDescriptor> GetOrderByProps(IEnumerable<ColumnDescriptor> props)
	{
		return (from n in props
				orderby n.Name.ToLower() == StringTable.kjf(1874088346) descending,
					n.Name.ToLower().EndsWith(StringTable.kjf(1874088346)) descending
				select n)
			.ThenBy(d => StringExtensions.CanonicalizeKey(d.Name.ToLower()), StringComparer.InvariantCultureIgnoreCase);
	}

	/// <summary>
	/// Cached by FullName. The values are read from the enum's public static members, and each is
	/// parsed and converted to int. A value outside int range, such as a large ulong-backed
	/// constant, makes Convert.ToInt32 throw an OverflowException.
	/// </summary>
	private static EnumDescriptor CreateEnumDefFromType(Type enumType, IDictionary<string, EnumDescriptor> allEnumDefs)
	{
		if (allEnumDefs.ContainsKey(enumType.FullName))
		{
			return allEnumDefs[enumType.FullName];
		}

		LabeledCode[] enumValues = enumType.GetMembers(BindingFlags.Static | BindingFlags.Public).Select(e => new LabeledCode(e.Name, Convert.ToInt32(Enum.Parse(enumType, e.Name)))).ToArray();
		EnumDescriptor enumDef = new EnumDescriptor(enumType, enumValues);
		allEnumDefs.Add(enumType.FullName, enumDef);
		return enumDef;
	}

	/// <summary>
	/// Yields a descriptor per public instance field and property that passes the exclusion tests.
	/// It then recurses into the base type only when the base type's namespace starts with a table
	/// prefix.
	/// </summary>
	protected IEnumerable<ColumnDescriptor> EnumerateSerializableMembers(Type objType)
	{
		foreach (var field in objType.GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// Skips a member when its first MemberOptionsAttribute has IsHidden false, or when it
			// has NonSerialized, is typed ExtensionDataObject, or carries SwizzleAttribute.
			// Without a MemberOptionsAttribute, FirstOrDefault yields false, so that first test
			// lets the member through.
			if (field.GetCustomAttributes(typeof(SchemaWriterBase.MemberOptionsAttribute), true).Select(e => !((SchemaWriterBase.MemberOptionsAttribute)e).IsHidden).FirstOrDefault() ||
			    field.GetCustomAttributes(typeof(NonSerializedAttribute), true).Any() || field.FieldType == typeof(ExtensionDataObject) || IsInternalMember(field))
			{
				continue;
			}

			// The flag is true only when a JsonProperty attribute sets NullValueHandling.Ignore.
			// No attribute gives false.
			var required = field.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Select(e => ((JsonPropertyAttribute)e).NullValueHandling == NullValueHandling.Ignore).FirstOrDefault();

			// A remaining member with the attribute (IsHidden true) is yielded with the
			// attribute's Alias as its label.
			if (field.GetCustomAttributes(typeof(SchemaWriterBase.MemberOptionsAttribute), true).Select(e => ((SchemaWriterBase.MemberOptionsAttribute)e).IsHidden).FirstOrDefault())
			{
				yield return new ColumnDescriptor(field.Name, field.FieldType, required, field.GetCustomAttributes(typeof(SchemaWriterBase.MemberOptionsAttribute), true)
					.Select(e => ((SchemaWriterBase.MemberOptionsAttribute)e).Alias).FirstOrDefault());
				continue;
			}

			yield return new ColumnDescriptor(field.Name, field.FieldType, required);
		}

		foreach (var property in objType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
		{
			if (property.GetCustomAttributes(typeof(SchemaWriterBase.MemberOptionsAttribute), true).Select(e => !((SchemaWriterBase.MemberOptionsAttribute)e).IsHidden).FirstOrDefault() ||
			    property.GetCustomAttributes(typeof(NonSerializedAttribute), true).Any() || property.PropertyType == typeof(ExtensionDataObject) || IsInternalMember(property))
			{
				continue;
			}

			var required = property.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Select(e => ((JsonPropertyAttribute)e).NullValueHandling == NullValueHandling.Ignore).FirstOrDefault();

			if (property.GetCustomAttributes(typeof(SchemaWriterBase.MemberOptionsAttribute), true).Select(e => ((SchemaWriterBase.MemberOptionsAttribute)e).IsHidden).FirstOrDefault())
			{
				yield return new ColumnDescriptor(property.Name, property.PropertyType, required,
					property.GetCustomAttributes(typeof(SchemaWriterBase.MemberOptionsAttribute), true)
						.Select(e => ((SchemaWriterBase.MemberOptionsAttribute)e).Alias).FirstOrDefault());
				continue;
			}

			yield return new ColumnDescriptor(property.Name, property.PropertyType, required);
		}

		// Base members are yielded after the type's own members, which is why the own members win
		// the name de-duplication in CreatePropDefFromType.
		if (objType.BaseType != null && objType.BaseType.Namespace != null && objType.BaseType.Namespace.StartsWith(StringTable.kjf(1874128295)))
		{
			foreach (ColumnDescriptor propInfo in EnumerateSerializableMembers(objType.BaseType))
			{
				yield return propInfo;
			}
		}
	}

	/// <summary>
	/// Any SwizzleAttribute on the member excludes it from enumeration.
	/// </summary>
	private static bool IsInternalMember(MemberInfo member)
	{
		return member.GetCustomAttribute(typeof(SwizzleAttribute)) is not null;
	}

	/// <summary>
	/// Writes per enum a header line with its name, one line per member with the camel-cased name
	/// and integer code, and a closing line. Braces are passed as format arguments because a
	/// literal brace in a format string would need doubling.
	/// </summary>
	private IEnumerable<FileLocation> CreateEnumDefsForGeneratedSpecs(IEnumerable<EnumDescriptor> enumDefs)
	{
		List<FileLocation> files = new List<FileLocation>();
		foreach (EnumDescriptor enumDef in enumDefs)
		{
			if (GetNamePrefix() != null && !enumDef.GetTargetTypeName().StartsWith(GetNamePrefix(), StringComparison.InvariantCultureIgnoreCase))
			{
				continue;
			}

			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874164252), enumDef.GetName(), '{'));
			foreach (LabeledCode member in enumDef.Members)
			{
				stringBuilder.AppendLine(string.Format(StringTable.kjf(1874164226), ContractFactory.ToCamelCaseSegment(member.Text, false), member.Code));
			}

			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874077142), '}'));
			files.Add(new FileLocation(enumDef.GetName(), stringBuilder.ToString(), ContractFactory.GetNamespacePath(enumDef.GetTargetType())));
		}

		return files;
	}

	/// <summary>
	/// Recurses through generic arguments, so List&lt;Identifier2?&gt; or Dictionary&lt;string,
	/// Identifier2&gt; also return true.
	/// </summary>
	private bool ContainsIdentifierType(Type type)
	{
		if (IdentifierTypes.Contains(type))
		{
			return true;
		}

		return type.GenericTypeArguments.Any(ContainsIdentifierType);
	}

	/// <summary>
	/// Uses the same recursion as ContainsIdentifierType, but for the long types recognized by
	/// ContractFactory.
	/// </summary>
	private bool ContainsLongType(Type type)
	{
		if (ContractFactory.IsLongType(type))
		{
			return true;
		}

		return type.GenericTypeArguments.Any(ContainsLongType);
	}

	private bool IsIdentifierColumn(ColumnDescriptor prop)
	{
		return ContainsIdentifierType(prop.ValueType);
	}

	/// <summary>
	/// Builds each class file in sections: import lines, reference lines, the type block with one
	/// line per member, and then a second block that lists each member's schema type name. Enum
	/// descriptors and names failing the prefix filter are skipped.
	/// </summary>
	private ItemGroups CreateParserResult(List<ClassDescriptor> propDefs)
	{
		List<FileLocation> files = new List<FileLocation>();
		List<FileLocation> otherFiles = new List<FileLocation>();
		string exportKeyword = StringTable.kjf(1874164272);
		foreach (ClassDescriptor propDef in propDefs)
		{
			if (propDef.GetTargetType().IsEnum)
			{
				continue;
			}

			if (GetNamePrefix() != null && !propDef.GetTargetTypeName().StartsWith(GetNamePrefix(), StringComparison.InvariantCultureIgnoreCase))
			{
				continue;
			}

			StringBuilder stringBuilder = new StringBuilder();
			// Each import line appears only when some member's type, including its generic
			// arguments, contains an Identifier2 or a long type. A blank line follows when either
			// appears.
			bool hasIdentifier = propDef.Components.Any(IsIdentifierColumn);
			bool hasLong = propDef.Components.Any(prop => ContainsLongType(prop.ValueType));
			bool hasImports = hasIdentifier | hasLong;
			if (hasIdentifier)
			{
				stringBuilder.AppendLine(StringTable.kjf(1874158693));
			}

			if (hasLong)
			{
				stringBuilder.AppendLine(StringTable.kjf(1874158639));
			}

			if (hasImports)
			{
				stringBuilder.AppendLine();
			}

			// Reference lines are de-duplicated by name. Self-references to the same target type
			// are dropped. A name equal to the class's own name is dropped unless keys are
			// emitted. Each path is the relative namespace path, a separator and the camel-cased
			// name, and it is prefixed when ContainsKeyIn matches.
			if (GetEmitReferences() && propDef.Attributes.Any())
			{
				HashSet<string> hashSet = new HashSet<string>();
				List<string> list = new List<string>();
				foreach (CacheKey item in propDef.Attributes)
				{
					string referenceName = item.GetName();
					if (!hashSet.Contains(referenceName))
					{
						hashSet.Add(referenceName);
						if (!(propDef.GetTargetType() == item.GetOwner().GetTargetType()))
						{
							if (GetEmitKeys() || !propDef.GetName().Equals(referenceName))
							{
								string text = ContractFactory.GetRelativeNamespacePath(propDef.GetTargetType(), item.GetOwner().GetTargetType(), GetOptions()) + StringTable.kjf(1874119644) + ContractFactory.ToCamelCaseSegment(referenceName, false);
								if (GetOptions().ContainsKeyIn(text))
								{
									text = StringTable.kjf(1874164430) + text;
								}

								list.Add(string.Format(StringTable.kjf(1874164256), new object[]
								{
									'{',
									referenceName,
									'}',
									GetOptions().ApplyReplacements(text)
								}));
							}
						}
					}
				}

				// Sorting gives the same line order regardless of the order in which dependencies
				// were discovered.
				foreach (string item2 in list.OrderBy(e => e))
				{
					stringBuilder.AppendLine(item2);
				}

				stringBuilder.AppendLine();
			}

			// The emitted type name, reused by the schema block below.
			string value = (GetUsePrefix() ? _typeNameSpace : string.Empty) + propDef.GetName();
			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874164219), exportKeyword, value, '{'));
			foreach (ColumnDescriptor prop in propDef.Components)
			{
				// Extra lines are written before a member that is read-only or has a custom label.
				// When CustomLabel is null, a table string stands in for the label.
				if (prop.IsReadOnly() || prop.HasCustomLabel())
				{
					stringBuilder.AppendLine(StringTable.kjf(1874157719));
					if (prop.IsReadOnly())
					{
						stringBuilder.AppendLine(StringTable.kjf(1874164194));
						stringBuilder.AppendLine(StringTable.kjf(1874164041));
					}

					if (prop.HasCustomLabel())
					{
						stringBuilder.AppendLine(StringTable.kjf(1874157719));
						stringBuilder.AppendLine(StringTable.kjf(1874163972) + (prop.CustomLabel() ?? StringTable.kjf(1874164013)));
					}

					stringBuilder.AppendLine(StringTable.kjf(1874165643));
				}

				// The member line combines the camel-cased name, the qualified contract type name
				// and, for required members only, a suffix.
				stringBuilder.AppendLine(StringTable.kjf(1874175438) + ContractFactory.ToCamelCaseSegment(prop.Name, true) + StringTable.kjf(1874129550) + ContractFactory.CreateContract(prop.ValueType, NameStyle.Qualified).GetName() + (prop.IsRequired() ? StringTable.kjf(1874163918) : string.Empty) + StringTable.kjf(1874072389));
			}

			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874077142), '}'));
			stringBuilder.AppendLine();
			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874163963), propDef.GetName(), StringTable.kjf(1874163869), '{'));
			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874163851), value, '{'));
			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874157979), '{'));
			foreach (ColumnDescriptor prop2 in propDef.Components)
			{
				stringBuilder.AppendLine(
					StringTable.kjf(1874161611) + ContractFactory.ToCamelCaseSegment(prop2.Name, true)
					+ StringTable.kjf(1874129550) + ContractFactory.GetSchemaTypeName(prop2.ValueType)
					+ StringTable.kjf(1874082313)
				);
			}

			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874157796), '}'));
			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874158182), '}'));
			stringBuilder.AppendLine(string.Format(StringTable.kjf(1874077142), '}'));
			files.Add(new FileLocation(propDef.GetName(), stringBuilder.ToString(), ContractFactory.GetNamespacePath(propDef.GetTargetType())));
		}

		// Applies the same enum and prefix filters as above. Key files are added to the same list,
		// under the class's name and namespace path.
		if (GetEmitKeys())
		{
			foreach (ClassDescriptor keyDef in propDefs)
			{
				if (!keyDef.GetTargetType().IsEnum)
				{
					if (GetNamePrefix() == null || keyDef.GetTargetTypeName().StartsWith(GetNamePrefix(), StringComparison.InvariantCultureIgnoreCase))
					{
						string key = GetKeyTypeName(keyDef.GetName());
						StringBuilder builder = new StringBuilder();
						builder.AppendLine(string.Format(StringTable.kjf(1874163886), new object[]
						{
							'{',
							key,
							'}',
							GetKeyKeyword(),
							ContractFactory.ToCamelCaseSegment(key, false)
						}));
						builder.AppendLine();
						builder.AppendLine(string.Format(StringTable.kjf(1874163779), new object[]
						{
							exportKeyword,
							keyDef.GetName(),
							key,
							'{'
						}));
						builder.AppendLine();
						builder.AppendLine(string.Format(StringTable.kjf(1874163742), '{'));
						builder.AppendLine(StringTable.kjf(1874163717));
						builder.AppendLine(string.Format(StringTable.kjf(1874158182), '}'));
						builder.AppendLine(string.Format(StringTable.kjf(1874077142), '}'));
						files.Add(new FileLocation(keyDef.GetName(), builder.ToString(), ContractFactory.GetNamespacePath(keyDef.GetTargetType())));
					}
				}
			}
		}

		return new ItemGroups(files, otherFiles);
	}

	/// <summary>
	/// Prefixes the class name with a table string, for example giving the key type for "Order".
	/// </summary>
	private string GetKeyTypeName(string name)
	{
		return StringTable.kjf(1874163764) + name;
	}
}
