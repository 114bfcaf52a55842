#nullable enable
using FluentValidation;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>File validator class that uses "fluent" style validation methods.</summary>
internal sealed class FileUploadValidator : AbstractValidator<PluginWeb_File>
{
    ///<summary>Constructor that sets up the validation parameters.</summary>
    public FileUploadValidator()
    {
        // NotEmpty fails on null, on an empty string and on whitespace only.
        RuleFor(f => f.FileName).NotEmpty();
        // BoxData must be set, and the folder id is checked only when it is, so a null BoxData
        // produces a validation failure.
        RuleFor(f => f.BoxData).NotNull();
        RuleFor(f => f.BoxData.FolderId).NotNull().When(f => f.BoxData != null);
    }
}
