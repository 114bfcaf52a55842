/*
 * Checks a folder's XML file and reports each problem as a FluentValidation failure on the
 * context. ValidateSettingsFile picks the file, loads it and checks its root element, calling
 * RequireAttribute for an attribute that must be present and non-blank. A failure in finding,
 * parsing or reading the root stops the later checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using FluentValidation;

internal sealed class ConfigFileValidator : ItemSetBase<ContentFolder>
{
    private static bool HasSettingsFile(string directory)
    {
        string[] files = Directory.GetFiles(directory);
        // Directory.GetFiles lists only the top level and returns full paths, so the substring
        // test also matches text in the directory part; no exclusion test is applied here.
        return Array.Exists(files, file => file.Contains(StringTable.qlt(-1170389487)));
    }

    private static void RequireAttribute(XElement element, string attributeName, ValidationContext<ContentFolder> context, string folderName)
    {
        XAttribute attribute = element.Attribute(attributeName);
        if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
        {
            context.AddFailure(StringTable.qlt(-1170396705) + folderName + StringTable.qlt(-1170389317) + element.Name.LocalName + StringTable.qlt(-1170389352) + attributeName + StringTable.qlt(-1170350895));
        }
    }

    private static void ValidateSettingsFile(string directory, ValidationContext<ContentFolder> context)
    {
        // A null instance leaves the name null, and concatenation turns null into empty text in
        // the messages.
        string folderName = context.InstanceToValidate?.dje_zTLW78SPB5VMRP72_dortatix;
        string[] files = Directory.GetFiles(directory);
        string settingsFile = files.FirstOrDefault(file => file.Contains(StringTable.qlt(-1170389487)) && !file.Contains(StringTable.qlt(-1170402112)));
        if (settingsFile == null)
        {
            context.AddFailure(StringTable.qlt(-1170396705) + folderName + StringTable.qlt(-1170389261));
            return;
        }
        XDocument document;
        try
        {
            document = XDocument.Load(settingsFile);
        }
        catch (Exception ex)
        {
            // Any load error, such as malformed XML or an unreadable file, becomes one failure
            // carrying the exception message.
            context.AddFailure(StringTable.qlt(-1170396705) + folderName + StringTable.qlt(-1170384577) + ex.Message);
            return;
        }
        XElement root = document.Root;
        if (root == null)
        {
            context.AddFailure(StringTable.qlt(-1170396705) + folderName + StringTable.qlt(-1170384534));
            return;
        }
        RequireAttribute(root, StringTable.qlt(-1170401430), context, folderName);
        // Only direct children of the root are searched; one child with the attribute is enough.
        if (root.Elements().FirstOrDefault(element => element.Attribute(StringTable.qlt(-1170360304)) != null) == null)
        {
            context.AddFailure(StringTable.qlt(-1170396705) + folderName + StringTable.qlt(-1170384479));
        }
    }
}
