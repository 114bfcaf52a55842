/*
 * Writes a service's type definitions to a file. It resolves the folder, replaces any existing
 * file, and streams ExportTypes output into it, using the client's namespace as the token prefix.
 */
using System.IO;

internal abstract class ServiceExporter
{
    public static void ExportServiceDefinition<ClientServiceType>(string outputAPIFilePath, string APIKey, string folderPath) where ClientServiceType : ServiceClientBase, new()
    {
        // A client instance is created only to read its namespace, which the new() constraint
        // allows.
        var ApiClientNamespace = new ClientServiceType().ClientServiceNamespace;
        if (folderPath == null)
        {
            // A null folder falls back to the process's current directory.
            folderPath = Directory.GetCurrentDirectory();
        }
        var filePath = Path.Combine(folderPath, outputAPIFilePath);
        // OpenOrCreate does not truncate, so an existing file is deleted first to stop stale
        // trailing bytes from outliving a shorter export.
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        Directory.CreateDirectory(folderPath);
        using (FileStream fileStream = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            SchemaExporter.ExportTypes(fileStream, typeof(ClientServiceType), APIKey, new TokenReplacer
            {
                Prefix = ApiClientNamespace
            }, new ProjectSessionFactory(), false);
            fileStream.Flush();
        }
    }
}
