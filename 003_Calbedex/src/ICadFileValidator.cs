using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ICadFileValidator
{
    List<BoxCADFile> GetCadFiles(List<KeyValueStringString> filters, bool includeAll, string path, int? projectId, int maxCount);
    /// <summary>
    /// Fully qualified because FluentValidation.Results.ValidationResult, used above, has the same
    /// simple name.
    /// </summary>
    Calbedex.Plugins.Core.RPC.ValidationResult ValidateCadFiles(List<BoxCADFile> files, List<string> names, int projectId, bool strict);
}
