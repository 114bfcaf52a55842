/*
 * FluentValidation rules for an upload file: BoxData must be non-null, and its FolderId must be
 * non-null once BoxData exists.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;

internal sealed class PluginWebFileValidator : AbstractValidator<PluginWeb_File>
{
	public PluginWebFileValidator()
	{
		RuleFor((PluginWeb_File e) => e.BoxData).NotNull();
		RuleFor((PluginWeb_File e) => e.BoxData.FolderId).NotNull().When((PluginWeb_File e) => e.BoxData != null);
	}
}
