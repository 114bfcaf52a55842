/*
 * Writes a schema for a type to a stream through CodeArchiveWriter. The contract is written first,
 * then every contract type it collected, then every enum type the writer gathered, each group
 * sorted by name, and Finish is called last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class SchemaWriter
{
    public static void WriteSchema(Stream stream, Type type, string name, TextReplacer replacer, Renderer renderer, bool flag)
    {
        TextReplacer textReplacer = replacer;
        // Without a caller-supplied replacer, a new case-sensitive one is used.
        if (replacer == null)
        {
            textReplacer = new TextReplacer();
            textReplacer.isCaseSensitive = true;
        }

        Renderer activeRenderer = renderer ?? new BatchFactory();

        CodeArchiveWriter writer = new CodeArchiveWriter(textReplacer, stream, activeRenderer, flag);
        // The out set holds the contract types found while writing, which are written out below.
        writer.WriteContract(name, null, null, type, true, out HashSet<Type> contractTypes, 0, null);

        Dictionary<string, string> typeMap = new Dictionary<string, string>();
        // Sorting by name gives a fixed output order. The same typeMap is shared across all these
        // calls.
        foreach (Type contractType in contractTypes.OrderBy(t => t.Name))
        {
            writer.WriteType(contractType, typeMap);
        }

        foreach (Type enumType in writer.EnumTypes.OrderBy(t => t.Name))
        {
            writer.WriteType(enumType);
        }

        // Called only after every type and enum has been written.
        writer.Finish();
    }
}
