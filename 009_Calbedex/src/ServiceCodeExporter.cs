/*
 * Generates code for a commands or client-service type and writes it to disk. SchemaWriter writes
 * an archive into a Temp folder under the current directory. Each entry is then extracted under
 * the output path, and the temp archive is deleted. The two public entry points differ only in the
 * renderer and in which namespace they pass.
 */
using System;
using System.IO;
using System.IO.Compression;

internal static class ServiceCodeExporter
{
  public static void ExportCommands<CommandsType>(string fileName, string outputPath) where CommandsType : PluginCommands, new()
  {
    // The instance is created only to read its namespace.
    CommandsType commands = Activator.CreateInstance<CommandsType>();
    Export<CommandsType>(fileName, new BatchFactory(), outputPath, commands.CommandsNamespace, null);
  }

  public static void ExportClientService<ClientServiceType>(string fileName, string outputPath) where ClientServiceType : ServiceClientBase, new()
  {
    ClientServiceType clientService = Activator.CreateInstance<ClientServiceType>();
    Export<ClientServiceType>(fileName, new ModelFactory(), outputPath, null, clientService.ClientServiceNamespace);
  }

  private static void Export<TypeToGenerate>(string fileName, Renderer renderer, string outputPath, string commandsNamespace, string clientServiceNamespace)
  {
    var currentDirectory = Directory.GetCurrentDirectory();
    var tempDirectory = Path.Combine(currentDirectory, "Temp");

    Directory.CreateDirectory(tempDirectory);

    string tempFile = Path.Combine(tempDirectory, fileName + ".cek");

    // An earlier temp archive is removed first so the new one starts empty. OpenOrCreate alone
    // would keep old trailing bytes.
    if (File.Exists(tempFile))
    {
      File.Delete(tempFile);
    }

    // A null output path means the current directory.
    if (outputPath == null)
    {
      outputPath = Directory.GetCurrentDirectory();
    }

    Directory.CreateDirectory(outputPath);

    using (FileStream stream = File.Open(tempFile, FileMode.OpenOrCreate, FileAccess.ReadWrite))
    {
      SchemaWriter.WriteSchema(stream,
              typeof(TypeToGenerate),
              fileName,
              new TextReplacer()
              {
                footer = commandsNamespace,
                header = clientServiceNamespace,
                isEnabled = true
              },
              renderer,
              true);

      stream.Flush();
    }

    {
      var zipFile = ZipFile.OpenRead(tempFile);

      foreach (var file in zipFile.Entries)
      {
        string completeFileName = Path.Combine(outputPath, file.FullName);
        // Entries may sit in subfolders, so each target folder is created first. Existing files
        // are overwritten.
        Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));
        file.ExtractToFile(completeFileName, true);
      }

      zipFile.Dispose();
      File.Delete(tempFile);
    }
  }
}
