using System;
using System.IO;

//----------------------------------------------------------------------------------------------
// file:    JsonUtils.cs
// brief:   Writes the schema file of the plugin commands and holds export options
//----------------------------------------------------------------------------------------------

//==============================================================================================
/// <summary>
/// class   CommandFileExporter
/// brief   Helper for writing the commands schema file
/// </summary>
//==============================================================================================
internal abstract class CommandFileExporter
{
    //   Write the commands schema file
    //----------------------------------------------------------------------
    public static void ExportCommandsFile<CommandsType>(string fileName, string name, string directory) where CommandsType : PluginCommands, new()
    {
        // A throwaway instance is created only to read the namespace that goes into the schema
        // footer.
        string commandsNamespace = Activator.CreateInstance<CommandsType>().CommandsNamespace;

        // A null directory falls back to the process working directory, which can differ between
        // hosts.
        if (directory == null) directory = Directory.GetCurrentDirectory();

        string filePath = Path.Combine(directory, fileName);

        //   Delete the file before we generate a new one
        if (File.Exists(filePath)
           )
            File.Delete(filePath);

        // The directory is created before the file is opened, so a missing output folder does not
        // make File.Open fail.
        Directory.CreateDirectory(directory);

        // The old file was deleted first because OpenOrCreate does not truncate, and a shorter
        // output would otherwise leave stale bytes at the end.
        using (FileStream file = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            FileStream stream = file;
            Type commandsType = typeof (CommandsType);
            string schemaName = name;
            TextReplacer replacer = new TextReplacer();
            {
                replacer.footer = commandsNamespace;
                replacer.isEnabled = true;
            }
            // The schema is written with the namespace footer replacer enabled.
            SchemaWriter.WriteSchema(stream, commandsType, schemaName, replacer, new BatchFactory(), true);
            file.Flush();
        }
    }
}

//==============================================================================================
/// <summary>
/// class   ExportOptions2
/// brief   Title, enabled flag, maximum size and note of an export.
/// </summary>
//==============================================================================================
