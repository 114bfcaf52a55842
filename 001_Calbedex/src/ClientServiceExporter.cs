/*
 * Writes a generated service description file for a client service type. An instance of the type
 * supplies the namespace used as the TermLinker prefix, any existing file at the target path is
 * deleted first, and TypeSerializer writes the type with a ClientServiceGenerator.
 */
using System.IO;

internal abstract class ClientServiceExporter
{
    public static void WriteServiceFile<ClientServiceType>(string fileName, string serviceName, string directory) where ClientServiceType : RemoteCallClient, new()
    {
        string serviceNamespace = new ClientServiceType().ClientServiceNamespace;
        // A null directory means the current working directory.
        if (directory == null)
        {
            directory = Directory.GetCurrentDirectory();
        }
        string path = Path.Combine(directory, fileName);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        Directory.CreateDirectory(directory);
        using (FileStream stream = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            TermLinker linker = new TermLinker();
            linker.Prefix = serviceNamespace;
            TypeSerializer.SerializeToStream(stream, typeof(ClientServiceType), serviceName, linker, new ClientServiceGenerator(), false);
            stream.Flush();
        }
    }
}
