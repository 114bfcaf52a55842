/*
 * Checks an export folder for a CAD templates file. It picks the first file whose path contains
 * one resolved marker and not another, loads it as XML and records problems as failures on the
 * FluentValidation context instead of throwing. A root missing its ActiveTemplate attribute and a
 * root with no child carrying a Name attribute are each reported.
 */
using FluentValidation;
using System;
using System.Linq;

internal sealed class ProjectFileValidator : ValidatorBase<ExportPackage>
{
    private static bool CadTempaltesPresent(string cadSubViewName)
    {
        // Matches against the full paths returned by Directory.GetFiles, so the marker can also be
        // found in the folder part of a path. GetFiles throws if the folder does not exist.
        var files = System.IO.Directory.GetFiles(cadSubViewName);
        return Array.Exists(files, file => file.Contains(StringResolver.Resolve(539568327)));
    }

    #region Validator

    #region Required file checks

    private static void ValidateTemplatesFolder(string folderPath, ValidationContext<ExportPackage> message)
    {
        // Null when the context holds no instance; interpolation then shows it as empty in every
        // message.
        string exportCalbedexDataFolderNameString = message.InstanceToValidate?.ProjectId;
        var files = System.IO.Directory.GetFiles(folderPath);
        // Directory.GetFiles gives no ordering guarantee, so when several files match, the one
        // picked can vary.
        var validTemplateFile = files.FirstOrDefault(file => file.Contains(StringResolver.Resolve(539568327)) && !file.Contains(StringResolver.Resolve(539620001)));

        if (validTemplateFile == null)
        {
            message.AddFailure($"Invalid Revit export directory {exportCalbedexDataFolderNameString} - Could not find cad templates file");
            return;
        }

        System.Xml.Linq.XDocument xDocument;
        try
        {
            xDocument = System.Xml.Linq.XDocument.Load(validTemplateFile);
        }
        catch (Exception e)
        {
            message.AddFailure($"Invalid Revit export directory {exportCalbedexDataFolderNameString} - Could not load template file - Error: { e.Message}");
            return;
        }

        var root = xDocument.Root;
        if (root == null)
        {
            message.AddFailure($"Invalid Revit export directory {exportCalbedexDataFolderNameString} - Could not find element in cad template file");
            return;
        }

        // This check adds a failure but does not return, so the Name-element check below still
        // runs and both failures can be reported.
        ValidateXElementAttribute(root, "ActiveTemplate", message, exportCalbedexDataFolderNameString);
      
        var firstElement = root.Elements().FirstOrDefault(e => e.Attribute("Name") != null);
        if (firstElement == null)
        {
            message.AddFailure($"Invalid Revit export directory {exportCalbedexDataFolderNameString} - Could not find any element in error template file");
            return;
        }
    }

    private static void ValidateXElementAttribute(System.Xml.Linq.XElement element, string attribute, ValidationContext<ExportPackage> message, string exportCalbedexDataFolderNameString)
    {
        var attr = element.Attribute(attribute);
        // An empty or whitespace-only value fails the same way as a missing attribute.
        if (attr == null || string.IsNullOrWhiteSpace(attr.Value))
        {
            message.AddFailure($"Invalid Revit export directory {exportCalbedexDataFolderNameString}" + StringResolver.Resolve(539568241) +
                element.Name.LocalName + StringResolver.Resolve(539568206) + attribute + StringResolver.Resolve(539609959));
        }
    }

    #endregion
}

#endregion
