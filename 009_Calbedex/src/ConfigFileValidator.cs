/*
 * Checks an export's work directory for a config file. When any file path in it contains ".json",
 * the first such file is loaded as XML. A failure is added if the file cannot be loaded, if its
 * root lacks a non-empty runtime attribute, or if no direct child of the root carries a runtime
 * attribute. Messages name the package's DocumentName rather than the file that was found.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FluentValidation;

sealed class ConfigFileValidator : ValidatorBase<ExportPackage>
{
    /// <summary>
    /// The config file is checked where the export wrote one.
    /// </summary>
    public ConfigFileValidator()
    {
        // The condition and the check both call Directory.GetFiles, which throws if WorkDirectory
        // does not exist.
        RuleFor(package => package.WorkDirectory).Custom(BasicXmlValidation).When(package => IsDotnetStarterFile(package.WorkDirectory));
    }

    static bool IsDotnetStarterFile(string file)
    {
        var configFiles = Directory.GetFiles(file);
        // Contains matches anywhere in the full path, so a directory name holding ".json" also
        // counts, not only a file extension.
        return Array.Exists(configFiles, f => f.Contains(".json"));
    }

    private static void CheckXmlElement(XElement element, string attributeKey, ValidationContext<ExportPackage> context, string path)
    {
        var attribute = element.Attribute(attributeKey);
        // A value that is only whitespace counts as missing.
        if (attribute != null && !string.IsNullOrWhiteSpace(attribute.Value))
            return;
        context.AddFailure($"File Path: {path} " +
                           $"Element {element.Name.LocalName} is missing " +
                           $"non-empty required attribute `{attributeKey}`.");
    }

    static void BasicXmlValidation(string path, ValidationContext<ExportPackage> context)
    {
        var configFileName = context.InstanceToValidate?.DocumentName;

        var filePath = Directory.GetFiles(path)
            .FirstOrDefault(f => f.Contains(".json"));

        if (filePath == null)
        {
            context.AddFailure($"File Path: {configFileName} Config file is missing.");
            return;
        }

        XDocument doc;
        try
        {
            doc = XDocument.Load(filePath);
        }
        catch (Exception ex)
        {
            // Any load error, such as malformed XML or an unreadable file, becomes a failure and
            // stops the remaining checks.
            context.AddFailure($"File Path: {configFileName} Config file is invalid: {ex.Message}"); return;
        }

        var root = doc.Root;
        if (root == null)
        {
            context.AddFailure($"File Path: {configFileName} Config file must have a root element."); return;
        }

        // A missing root attribute is reported but checking goes on, so one run can report both a
        // root and a child failure.
        CheckXmlElement(root, "runtime", context, configFileName);

        // Only direct children are searched, and any attribute value, even an empty one, satisfies
        // this check.
        var child = root.Elements().FirstOrDefault(e => e.Attribute("runtime") != null);

        if (child == null)
        {
            context.AddFailure($"File Path: {configFileName} Config file must have at least one child element with `runtime` attribute.");
            return;
        }
    }
}
