/*
 * FluentValidation rules for PluginWeb_BuildingModel: the instance must be non-null, Id at least
 * zero and FileName non-empty, with failures reported by a composed catalog text.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;

internal sealed class PluginWebBuildingModelValidator : ValidatorBase<PluginWeb_BuildingModel> {
    public PluginWebBuildingModelValidator() {
        RuleFor(model => model)
            .NotNull()
            .WithMessage(ErrorCatalog.Compose(new ErrorCatalog.DocumentRef[] { ErrorCatalog.General, ErrorCatalog.Validation }).GetText());

        RuleFor(model => model.Id)
            .NotNull()
            .GreaterThanOrEqualTo(0)
            .WithMessage(ErrorCatalog.Compose(new ErrorCatalog.DocumentRef[] { ErrorCatalog.General, ErrorCatalog.Validation }).GetText());

        RuleFor(model => model.FileName)
            .NotNull()
            .NotEmpty()
            .WithMessage(ErrorCatalog.Compose(new ErrorCatalog.DocumentRef[] { ErrorCatalog.General, ErrorCatalog.Validation }).GetText());
    }
}
