/*
 * Exports a generated schema for a command module or a client service type into an output folder.
 * Both public entry points create the type with its parameterless constructor, read its namespace
 * and pass it to GenerateSchema, which fills it in as the token replacer's Suffix for commands or
 * its Prefix for client services. GenerateSchema writes the exporter's zip into a scratch file
 * under the working directory's "temp" folder, extracts every entry into the output folder and
 * then deletes the scratch zip.
 */
using System.IO;
using System.IO.Compression;

internal static class ContractExporter
{
    public static void ExportCommands<CommandsType>(string projectName, string outputPath)
        where CommandsType : CommandModule, new()
    {
        CommandsType commands = new();
        string namespaceArg = commands.CommandsNamespace;

        GenerateSchema<CommandsType>(projectName, new DefaultExportContext(), outputPath, namespaceArg,
            null);
    }

    public static void ExportClientService<ClientServiceType>(string projectName, string outputPath)
        where ClientServiceType : ServiceClientBase, new()
    {
        ClientServiceType commands = new();
        string namespaceArg = commands.ClientServiceNamespace;

        GenerateSchema<ClientServiceType>(projectName, new ProjectSessionFactory(), outputPath, null,
            namespaceArg);
    }

    private static void GenerateSchema<TypeToGenerate>(string projectName, IPackageBuilder schemaBuilder,
        string? outputPath, string? namespaceArg, string? clientNamespaceArg)
    {
        // For projectName "Foo" the scratch file is <cwd>/temp/Foo.json.zip, and any leftover from
        // an earlier run is deleted first.
        string tempPath = Path.Combine(Directory.GetCurrentDirectory(), "temp");
        Directory.CreateDirectory(tempPath);
        string tempFilePath = Path.Combine(tempPath, projectName + ".json.zip");
        if (File.Exists(tempFilePath))
            File.Delete(tempFilePath);

        // A null outputPath extracts into the current working directory.
        outputPath ??= Directory.GetCurrentDirectory();
        Directory.CreateDirectory(outputPath);

        using (FileStream stream = File.Open(tempFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            SchemaExporter.ExportTypes(stream, typeof(TypeToGenerate), projectName,
                new TokenReplacer()
                {
                    Suffix = namespaceArg,
                    Prefix = clientNamespaceArg,
                    IsSilent = true,
                }, schemaBuilder, true);
            // The using block must close the stream before ZipFile.OpenRead reopens the same path.
            stream.Flush();
        }

        // unzip the output schema file.
        {
            ZipArchive zipArchive = ZipFile.OpenRead(tempFilePath);
            foreach (ZipArchiveEntry zipArchiveEntry in zipArchive.Entries)
            {
                // An entry named "a/b.json" lands at outputPath/a/b.json. Its directory is created
                // first because ExtractToFile does not create folders, and true overwrites
                // existing files.
                string tempEntryPath = Path.Combine(outputPath, zipArchiveEntry.FullName);
                Directory.CreateDirectory(Path.GetDirectoryName(tempEntryPath)!);
                zipArchiveEntry.ExtractToFile(tempEntryPath, true);
            }

            zipArchive.Dispose();

            // Cleanup.
            File.Delete(tempFilePath);
        }
    }

}
