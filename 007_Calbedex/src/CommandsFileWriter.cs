/*
 * Exports the schema of a command module type into a freshly recreated file, passing the module's
 * namespace to SchemaExporter as the token replacer's suffix.
 */
using System.IO;

internal abstract class CommandsFileWriter
{
    public static void WriteCommandsFile<CommandsType>(string fileName, string serviceName, string directory) where CommandsType : CommandModule, new()
    {
        string uri = new CommandsType().CommandsNamespace;

        string path = Directory.GetCurrentDirectory();
        if (directory != null)
            path = directory;
        var binaryFile = Path.Combine(path, fileName);
        // Deleting first means the export never carries over trailing bytes from a longer old
        // file.
        if (File.Exists(binaryFile)) File.Delete(binaryFile);

        Directory.CreateDirectory(path);
        using (var stream = File.Open(binaryFile, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            SchemaExporter.ExportTypes(stream, typeof(CommandsType), serviceName, new TokenReplacer { Suffix = uri, IsSilent = true }, new DefaultExportContext(), true);
            stream.Flush();
        }
    }
}
