/*
 * Writes a serialized description of a PluginCommands type to a named file, replacing any file
 * already there.
 */
using System.IO;

internal abstract class CommandExporter
{
    public static void Export<CommandsType>(string fileName, string title, string directory) where CommandsType : PluginCommands, new()
    {
        // A throwaway instance supplies the commands namespace used as the linker suffix, which is
        // why CommandsType needs a parameterless constructor.
        string commandsNamespace = new CommandsType().CommandsNamespace;
        // A null directory falls back to the process's current directory.
        if (directory == null)
        {
            directory = Directory.GetCurrentDirectory();
        }
        string path = Path.Combine(directory, fileName);
        // Deleting first means OpenOrCreate starts from an empty file, so no trailing bytes of an
        // older, longer file survive.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        Directory.CreateDirectory(directory);
        using (FileStream stream = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            TermLinker linker = new TermLinker();
            linker.Suffix = commandsNamespace;
            linker.Verbose = true;
            TypeSerializer.SerializeToStream(stream, typeof(CommandsType), title, linker, new BoxSyncTaskFactory(), true);
            stream.Flush();
        }
    }
}
