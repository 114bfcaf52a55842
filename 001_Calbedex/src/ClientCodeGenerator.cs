/*
 * Generates code for a type by serializing it into a zip archive in a temporary folder, extracting
 * that archive, running FileSanitizer over each matching file, re-zipping the folder and
 * extracting every entry into the output directory. GenerateCommands and GenerateClientService
 * differ only in the IScheduleBuilder strategy they pass and in which namespace, read from a
 * freshly constructed instance, goes into the TermLinker. Existing files at the same relative
 * paths in the output directory are overwritten.
 */
#region Namespaces

using System.IO;

#endregion

internal static class ClientCodeGenerator
{
    public static void GenerateCommands<CommandsType>(string outputFileName, string outputDirectory) where CommandsType : ServiceCommandsBase, new()
    {
        // The instance is built only to read CommandsNamespace, which is passed as the command
        // namespace, with the client namespace left null.
        CommandsType val = new CommandsType();
        GenerateCodeForType<CommandsType>(outputFileName, new BoxSyncTaskFactory(), outputDirectory, val.CommandsNamespace, null);
    }

    public static void GenerateClientService<ClientServiceType>(string outputFileName, string outputDirectory) where ClientServiceType : RemoteCallClient, new()
    {
        ClientServiceType val = new ClientServiceType();
        // The client service's namespace goes in the client slot, with the command namespace left
        // null.
        GenerateCodeForType<ClientServiceType>(outputFileName, new ClientServiceGenerator(), outputDirectory, null, val.ClientServiceNamespace);
    }

    private static void GenerateCodeForType<TypeToGenerate>(string outputFileName, IScheduleBuilder strategy, string outputDirectory, string commandNamespace, string clientNamespace)
    {
        // The temporary folder sits under the current working directory and is created if absent.
        string tmpDir = Path.Combine(Directory.GetCurrentDirectory(), StringResolver.Resolve(539504791));
        Directory.CreateDirectory(tmpDir);
        string zipPath = Path.Combine(tmpDir, outputFileName + StringResolver.Resolve(539504776));
        // A leftover archive is removed so that OpenOrCreate below starts from an empty file
        // instead of writing over older bytes.
        if (File.Exists(zipPath))
        {
            File.Delete(zipPath);
        }
        // A null output directory falls back to the current working directory.
        if (outputDirectory == null)
        {
            outputDirectory = Directory.GetCurrentDirectory();
        }
        Directory.CreateDirectory(outputDirectory);
        using (FileStream outputStream = File.Open(zipPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            FileStream fileStream = outputStream;
            TypeSerializer.SerializeToStream(fileStream, typeof(TypeToGenerate), outputFileName, new TermLinker
            {
                Suffix = commandNamespace,
                Prefix = clientNamespace,
                Verbose = true
            }, strategy, true);
            fileStream.Flush();
        }
        // The extraction folder is wiped and recreated so files from an earlier run are not
        // sanitized and packed again.
        string extractDirectory = Path.Combine(Directory.GetCurrentDirectory(), StringResolver.Resolve(539504893), outputFileName);
        if (Directory.Exists(extractDirectory))
        {
            Directory.Delete(extractDirectory, recursive: true);
        }
        Directory.CreateDirectory(extractDirectory);
        System.IO.Compression.ZipFile.ExtractToDirectory(zipPath, extractDirectory);
        File.Delete(zipPath);
        // Only files matching the resolved search pattern, in any subfolder, are sanitized.
        string[] files = Directory.GetFiles(extractDirectory, StringResolver.Resolve(539504877), SearchOption.AllDirectories);
        foreach (string file in files)
        {
            FileSanitizer.Sanitize(file);
        }
        // zipPath was deleted just above, so CreateFromDirectory, which fails on an existing file,
        // can write the new archive there.
        System.IO.Compression.ZipFile.CreateFromDirectory(extractDirectory, zipPath);
        using (System.IO.Compression.ZipArchive zipArchive = System.IO.Compression.ZipFile.OpenRead(zipPath))
        {
            foreach (System.IO.Compression.ZipArchiveEntry entry in zipArchive.Entries)
            {
                // Entries keep their relative folder structure under the output directory, and
                // each parent folder is created before extraction.
                string targetPath = Path.Combine(outputDirectory, entry.FullName);
                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                System.IO.Compression.ZipFileExtensions.ExtractToFile(entry, targetPath, overwrite: true);
            }
            zipArchive.Dispose();
            File.Delete(zipPath);
        }
    }
}
