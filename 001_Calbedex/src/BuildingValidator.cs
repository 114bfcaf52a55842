/*
 * Checks an incoming building record with FluentValidation. The record itself must be present,
 * both identifier properties must be non-null, non-empty and at least zero, and the name must be
 * non-null and non-empty. Every rule reports the same failure text, built from two combined
 * message templates.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

using FluentValidation;

internal sealed class BuildingValidator : ValidatorBase<PluginWeb_Building>
{
    public BuildingValidator()
    {
        var rule = base.RuleFor(building => building).NotNull();
        // The message is rendered once, when the validator is constructed, so every failure of a
        // rule shows the same fixed text.
        DefaultValidatorOptions.WithMessage<PluginWeb_Building, PluginWeb_Building>(rule, MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate005, MessageCatalog.MessageTemplate007 }).Render());
        var rule2 = base.RuleFor(building => building.BuildingId).NotNull().NotEmpty()
            .GreaterThanOrEqualTo(0);
        DefaultValidatorOptions.WithMessage<PluginWeb_Building, Identifier2>(rule2, MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate005, MessageCatalog.MessageTemplate007 }).Render());
        var rule3 = base.RuleFor(building => building.BuildingBaseId).NotNull().NotEmpty()
            .GreaterThanOrEqualTo(0);
        DefaultValidatorOptions.WithMessage<PluginWeb_Building, Identifier2>(rule3, MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate005, MessageCatalog.MessageTemplate007 }).Render());
        var rule4 = base.RuleFor(building => building.Name).NotNull().NotEmpty();
        DefaultValidatorOptions.WithMessage<PluginWeb_Building, string>(rule4, MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate005, MessageCatalog.MessageTemplate007 }).Render());
    }
}
