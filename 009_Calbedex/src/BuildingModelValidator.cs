/*
 * Declares FluentValidation rules for a building model. The model itself must be present, its Id
 * must be non-null and at least zero, and its FileName must be non-null and non-empty.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;

internal sealed class BuildingModelValidator : ValidatorBase<PluginWeb_BuildingModel>
{
    public BuildingModelValidator()
    {
        // Each rule renders its message from the same two catalog templates.
        base.RuleFor<PluginWeb_BuildingModel>((PluginWeb_BuildingModel x) => x).NotNull<PluginWeb_BuildingModel, PluginWeb_BuildingModel>().WithMessage(MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate005, MessageCatalog.MessageTemplate007 }).Render());
        // WithMessage binds only to the rule just before it, so a null Id here keeps the default
        // NotNull text; the same holds for FileName below.
        base.RuleFor<Identifier2>((PluginWeb_BuildingModel x) => x.Id).NotNull<PluginWeb_BuildingModel, Identifier2>().GreaterThanOrEqualTo((Identifier2)0L).WithMessage(MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate005, MessageCatalog.MessageTemplate007 }).Render());
        base.RuleFor<string>((PluginWeb_BuildingModel x) => x.FileName).NotNull<PluginWeb_BuildingModel, string>().NotEmpty<PluginWeb_BuildingModel, string>().WithMessage(MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate005, MessageCatalog.MessageTemplate007 }).Render());
    }
}
