/*
 * Builds FluentValidation rules for PluginFileUpload. One rule always checks the whole upload with
 * an ItemValidator3 that holds the enabled flag. A second rule, added only when enabled, checks
 * the file name against the options' include list.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;

internal sealed class ValidatorRegistry : ValidatorBase<PluginFileUpload>
{
    public ValidatorRegistry(IDisplayOptions options, bool enabled)
    {
        // The callbacks below read enabled and options from this object when FluentValidation
        // invokes them, so both are set here first.
        RuleContext rules = new RuleContext { enabled = enabled, options = options };
        RuleFor(file => file).SetInheritanceValidator(rules.AddBoolRule).WithMessage(MessageSelectors.Instance.BuildMessage);
        // When disabled, file names are never checked and options.Includes is never read.
        if (enabled)
        {
            RuleFor(file => file.GetFileName()).SetInheritanceValidator(rules.AddOptionsRule).WithMessage(MessageSelectors.Instance.BuildDetailedMessage);
        }
    }

    private sealed class RuleContext
    {
        public bool enabled;
        public IDisplayOptions options;

        internal void AddBoolRule(PolymorphicValidator<PluginFileUpload, PluginFileUpload> validator)
        {
            validator.Add<PluginFileUpload>(new ItemValidator3(this.enabled));
        }

        internal void AddOptionsRule(PolymorphicValidator<PluginFileUpload, string> validator)
        {
            // Options must be set before this call, otherwise reading Includes throws a
            // NullReferenceException.
            validator.Add<string>(new StringValidator(this.options.Includes));
        }
    }

    [Serializable]
    private sealed class MessageSelectors
    {
        public static Func<PluginFileUpload, string> SourceSelector;
        public static Func<PluginFileUpload, string> TargetSelector;
        public static readonly MessageSelectors Instance = new MessageSelectors();

        internal string BuildMessage(PluginFileUpload msg)
        {
            // Joins the native file guid and the rendered template with the same StringTable
            // separator that KeyBuilder places between its prefix and ids.
            return msg.GetNativeFileGuid() + StringTable.kjf(1874120500) + MessageCatalog.MessageTemplate091.Render();
        }

        internal string BuildDetailedMessage(PluginFileUpload msg)
        {
            return msg.GetNativeFileGuid() + StringTable.kjf(1874120500) + MessageCatalog.MessageTemplate091.Render();
        }
    }
}
