/*
 * Writes a generated file for a client service type by passing the type, an endpoint path and its
 * namespace to ModelSerializer.Generate.
 */
using System;
using System.IO;

internal abstract class ClientServiceExporter
{
    public static void Export<ClientServiceType>(string fileName, string endpointPath, string dir) where ClientServiceType : ClientServiceBase, new()
    {
        // A throwaway instance is created only to read ClientServiceNamespace, which is then
        // passed to the generator as the From renaming.
        string clientServiceNamespace = Activator.CreateInstance<ClientServiceType>().ClientServiceNamespace;
        dir = dir ?? Directory.GetCurrentDirectory();
        string path = Path.Combine(dir, fileName);
        // FileMode.OpenOrCreate does not truncate, so an older, longer file would leave trailing
        // bytes after the new output; deleting it first prevents that.
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        // Called after the existence check because File.Exists just returns false when the
        // directory is missing.
        Directory.CreateDirectory(dir);
        using (FileStream fileStream = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            Type typeFromHandle = typeof(ClientServiceType);
            string path2 = endpointPath;
            ExportOptions3 renamings = new ExportOptions3
            {
                From = clientServiceNamespace
            };
            ExportLogger logger = new ExportLogger();
            bool exportTypes = false;
            ModelSerializer.Generate(fileStream, typeFromHandle, path2, renamings, logger, exportTypes);
            fileStream.Flush();
        }
    }
}
