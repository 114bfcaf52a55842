/*
 * Writes generated code either into entries of the base class's zipArchive or straight to its
 * streamWriter, depending on whether zipArchive is set. Types are collected through IncludeType,
 * RegisterType and RegisterTypeMapping. Initialize builds a proxy generator from the schedule
 * builder, so it must run before GenerateFiles if that output is wanted. GenerateFiles writes the
 * proxy output first, then a TypeScriptGenerator's primary and secondary targets for the collected
 * types, then whatever the base class writes. Each piece goes through WriteGeneratedFile, which
 * frames it with resolved lines and, in zip mode, copies a per-file memory buffer into a new
 * entry.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;

sealed class ZipModelExporter : NameFormatter
{
    private IScheduleBuilder _scheduleBuilder;
    private ProxyGeneratorBase _proxyGenerator;
    private System.Collections.Generic.Dictionary<string, string> _typeMapping;
    private readonly TermLinker _termLinker;
    private readonly System.Collections.Generic.List<System.Type> _types = new System.Collections.Generic.List<System.Type>();

    public ZipModelExporter(TermLinker termLinker, Stream stream, IScheduleBuilder scheduleBuilder, bool disposeBaseStream = false) : base(stream, disposeBaseStream)
    {
        exportProgress = true;
        _termLinker = termLinker;
        _scheduleBuilder = scheduleBuilder;
    }

    /// <summary>
    /// Appends without checking, so a type added twice is handed to the generator twice.
    /// </summary>
    public void IncludeType(Type type)
    {
        _types.Add(type);
    }

    protected override void Initialize(string modelName, System.Collections.Generic.IEnumerable<ProjectSettings> settings, System.Collections.Generic.List<OperationContext> contexts, System.Collections.Generic.HashSet<string> ignoreTypes)
    {
        _termLinker.SetPendingText(modelName);
        _proxyGenerator = _scheduleBuilder.BuildSchedule(_termLinker, System.Linq.Enumerable.ToList(settings), contexts, exportLevel);
    }

    public override void RegisterType(System.Type type)
    {
        _types.Add(type);
    }

    /// <summary>
    /// Each call replaces the stored mapping, so the last call wins, and calling it without a
    /// mapping sets it to null.
    /// </summary>
    public override void RegisterTypeMapping(System.Type type, System.Collections.Generic.Dictionary<string, string> typeMapping = null)
    {
        _types.Add(type);
        _typeMapping = typeMapping;
    }

    protected override bool ShouldIncludeMember(System.Reflection.MemberInfo memberInfo)
    {
        // A member carrying ExportMemberAttribute is included even when the base rule would leave
        // it out.
        if (_shouldIncludeMemberDueToAttribute(memberInfo)) return true;

        return base.ShouldIncludeMember(memberInfo);
    }

    private static bool _shouldIncludeMemberDueToAttribute(System.Reflection.MemberInfo memberInfo)
    {
        if (memberInfo.GetCustomAttribute(typeof(ExportMemberAttribute)) != null) return true;
        return false;
    }

    public override void GenerateFiles()
    {
        // Stays null until Initialize runs, in which case the proxy output is skipped and only the
        // TypeScript and base output are written.
        if (_proxyGenerator != null)
        {
            var target = _proxyGenerator.Generate(zipArchive != null);
            WriteGeneratedFile(target.GetFileName(), _termLinker.GetSeparator(), target.GetFolder());
        }

        var generator = new TypeScriptGenerator();
        // Inheritance is emitted only when writing into a zip archive.
        generator.SetEmitInheritance(zipArchive != null);
        var generatedFiles = generator.Generate(_termLinker, GetTypes(), _typeMapping);

        foreach (ExportTarget generatedFile in generatedFiles.GetPrimaryTargets())
        {
            //The path inside the .zip file
            var filePath = _termLinker.GetOpenTag() + StringResolver.Resolve(539594735) + generatedFile.Path + StringResolver.Resolve(539594735) + _termLinker.GetCloseTag();
            WriteGeneratedFile(generatedFile.GetFileName(), filePath, generatedFile.GetFolder());
        }

        foreach (ExportTarget generatedFile in generatedFiles.GetSecondaryTargets())
        {
            var filePath = _termLinker.GetOpenTag() + StringResolver.Resolve(539594735) + generatedFile.Path;
            WriteGeneratedFile(generatedFile.GetFileName(), filePath, generatedFile.GetFolder());
        }

        // Runs last, so anything the base writes comes after the generated files.
        base.GenerateFiles();
    }

    private System.Collections.Generic.List<System.Type> GetTypes()
    {
        return _types;
    }

    /// <summary>
    /// Puts the same three resolved lines before and after content, with a blank line on each side
    /// of content. Without a zip archive, the text goes to the shared streamWriter and is not
    /// copied anywhere else.
    /// </summary>
    private void WriteGeneratedFile(string content, string folder, string fileName)
    {
        var writer = GetWriter();
        var builder = new StringBuilder(StringResolver.Resolve(539502269));
        builder.AppendLine();
        builder.AppendLine(StringResolver.Resolve(539502237));
        builder.AppendLine(StringResolver.Resolve(539502286));
        builder.AppendLine();
        builder.Append(content);
        builder.AppendLine();
        builder.AppendLine(StringResolver.Resolve(539502269));
        builder.AppendLine(StringResolver.Resolve(539502237));
        builder.AppendLine(StringResolver.Resolve(539502286));
        writer.Write(builder.ToString());
        WriteGeneratedFileToZip(writer, folder, fileName);
    }

    private StreamWriter GetWriter()
    {
        // Each zip entry gets a fresh writer over its own memory buffer, so one file's text never
        // leaks into the next entry.
        if (zipArchive != null)
            return new StreamWriter(new MemoryStream());

        return streamWriter;
    }

    private void WriteGeneratedFileToZip(StreamWriter writer, String folder, String fileName)
    {
        if (zipArchive == null) return;
        
        writer.Flush();
        // Flushing pushes buffered text into the memory stream, and rewinding lets CopyTo read it
        // from the start rather than from the end.
        writer.BaseStream.Seek(0, SeekOrigin.Begin);

        try
        {
            // The entry path joins folder with the sanitized fileName plus a resolved suffix. A
            // failure creating or copying the entry is caught and dropped, so generation goes on
            // with the next file.
            using (var fileStream = zipArchive.CreateEntry(Path.Combine(folder, NameSanitizer.Sanitize(fileName, false) + StringResolver.Resolve(539502107)), CompressionLevel.Optimal).Open())
            {
                writer.BaseStream.CopyTo(fileStream);
            }
        }
        catch (Exception)
        {
        }
    }
}
