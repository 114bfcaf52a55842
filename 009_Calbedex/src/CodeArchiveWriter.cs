/*
 * Collects a document builder and a list of types while the base writer walks a service, then in
 * Finish writes each generated text as one entry. Entries go either to the shared text writer or,
 * when a zip archive exists, each into its own archive entry. WriteService must run before Finish
 * for the document entry to appear. WriteType and AddType only append to the type list, which a
 * TypeScriptGenerator consumes in Finish. Every entry's content is wrapped between the same three
 * table lines before and after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

sealed class CodeArchiveWriter : SchemaWriterBase
{
    private Renderer _renderer;
    private DocumentBuilder _documentBuilder;
    private Dictionary<string, string> _paramList;
    private readonly TextReplacer _textReplacer;
    private readonly List<Type> _typeList = new List<Type>();

    public CodeArchiveWriter(TextReplacer textReplacer, Stream stream, Renderer renderer, bool leaveOpen = false) : base(stream, leaveOpen)
    {
        RequireClassTypes = true;
        _textReplacer = textReplacer;
        _renderer = renderer;
    }

    public void AddType(Type type)
    {
        _typeList.Add(type);
    }

    protected override void WriteService(string languageCode, IEnumerable<ProjectDetails> projects, List<ConstructorSignature> signatures, HashSet<string> names)
    {
        // The language code is set before the builder is created from the replacer.
        _textReplacer.SetLanguageCode(languageCode);

        // More than one signature throws. The items come from the first signature.
        if (signatures.Count > 1)
        {
            throw new NotImplementedException();
        }
        List<ItemInfo> items = signatures.FirstOrDefault().Items;

        _documentBuilder = _renderer.CreateBuilder(_textReplacer, projects.ToList(), items, SchemaVersion);
    }

    public override void WriteType(Type type)
    {
        _typeList.Add(type);
    }

    public override void WriteType(Type type, Dictionary<string, string> paramList = null)
    {
        _typeList.Add(type);
        // Each call replaces _paramList, so only the dictionary from the last call, possibly null,
        // reaches the generator.
        _paramList = paramList;
    }

    /// <summary>
    /// Check if the specified member carries the swizzle attribute or is excluded by the base writer.
    /// </summary>
    /// <param name="member"></param>
    /// <returns>True if yes</returns>
    protected override bool IsIgnored(MemberInfo member)
    {
        if (hasSwizzleAttribute(member))
        {
            return true;
        }

        return base.IsIgnored(member);
    }

    static bool hasSwizzleAttribute(MemberInfo member)
    {
        return member.GetCustomAttribute(typeof(SwizzleAttribute)) != null;
    }

    public override void Finish()
    {
        FileLocation location;
        // The builder is null when WriteService never ran, and then no document entry is written.
        if (_documentBuilder != null)
        {
            location = _documentBuilder.Build(ZipArchive != null);
            WriteEntry(location.GetBaseName(), _textReplacer.GetDelimiter(), location.GetDirectory());
        }

        // References are emitted only in archive mode.
        bool emitReferences = ZipArchive != null;
        TypeScriptGenerator generator = new TypeScriptGenerator();
        generator.SetEmitReferences(emitReferences);
        List<Type> types = GetTypes();
        ItemGroups groups = generator.Generate(_textReplacer, types, _paramList);

        foreach (FileLocation item in groups.GetSecondaryItems())
        {
            // A secondary item's subpath is built as prefix, table string, extension, table
            // string, suffix. A primary item's subpath below stops after the extension.
            WriteEntry(item.GetBaseName(), _textReplacer.GetPrefix() + StringTable.Get(1874119644) + item.GetExtension() + StringTable.Get(1874119644) + _textReplacer.GetSuffix(), item.GetDirectory());
        }
        foreach (FileLocation item in groups.GetPrimaryItems())
        {
            WriteEntry(item.GetBaseName(), _textReplacer.GetPrefix() + StringTable.Get(1874119644) + item.GetExtension(), item.GetDirectory());
        }

        // The base writer finishes only after all entries are written.
        base.Finish();
    }

    private List<Type> GetTypes()
    {
        return _typeList;
    }

    private void WriteEntry(string content, string subpath, string filename)
    {
        // In archive mode each entry gets a fresh memory-backed writer. Otherwise all entries are
        // written in sequence to the shared TextWriter, and AppendTo returns at once.
        StreamWriter writer = getWriter();
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(StringTable.Get(1874164866));
        builder.AppendLine(StringTable.Get(1874164898));
        builder.AppendLine(StringTable.Get(1874164755));
        builder.AppendLine();
        builder.Append(content);
        builder.AppendLine();
        builder.AppendLine(StringTable.Get(1874164866));
        builder.AppendLine(StringTable.Get(1874164898));
        builder.AppendLine(StringTable.Get(1874164755));
        writer.Write(builder.ToString());
        AppendTo(writer, subpath, filename);
    }

    private StreamWriter getWriter()
    {
        if (ZipArchive != null)
        {
            return new StreamWriter(new MemoryStream());
        }
        return TextWriter;
    }

    private void AppendTo(StreamWriter writer, string subpath, string filename)
    {
        if (ZipArchive == null)
        {
            return;
        }
        writer.Flush();
        // The buffer is rewound so the copy starts from the first byte written.
        writer.BaseStream.Seek(0, SeekOrigin.Begin);
        try
        {
            // The entry name is subpath combined with the camel-cased filename plus a fixed table
            // suffix.
            using (var s = ZipArchive.CreateEntry(Path.Combine(subpath, ContractFactory.ToCamelCaseSegment(filename, false) + StringTable.Get(1874164768)), CompressionLevel.Optimal).Open())
                writer.BaseStream.CopyTo(s);
        }
        catch (Exception ex) { }
    }

}
