/*
 * Checks a file list for the first model-kind file, reporting true only when one exists and its
 * native CAD name is non-empty.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.CodeDom.Compiler;

internal sealed class FileUploadValidator : ValidatorBase<UploadController>
{
    private bool HasNonEmptyNameAndHasIfcFile(System.Collections.Generic.List<PluginWeb_File> files)
    {
        PluginWeb_File first = files.Find(file => file.FileAssetType == DocumentKind.Model);
        return ((first == null) || string.IsNullOrEmpty(first.NativeCadName)) ? false : true;
    }
}
