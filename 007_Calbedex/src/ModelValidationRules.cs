/*
 * HasNativeCadFile is true only when the first Model-type file in the list has a non-empty
 * NativeCadName; no Model file gives false.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

sealed class ModelValidationRules : ValidatorBase<UploadController>
{
    bool HasNativeCadFile(List<PluginWeb_File> e) =>
        e.Find(f => f.FileAssetType == ViewFileType.Model) is { } model
        && !string.IsNullOrEmpty(model.NativeCadName);
}
