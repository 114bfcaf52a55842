/*
 * Validation for SheetItem, built on a FluentValidation validator base. ValidationRegistrar adds a
 * StrictValidator controlled by IsRequired and a StringFilter built from its ValueSource's
 * FilterText. LabelSelector builds the message label from the item's name, a resource string and
 * the localized required-field message.
 */
using System;
using FluentValidation.Validators;

internal sealed class CaoValidator : ValidatorBase<SheetItem>
{
    private sealed class ValidationRegistrar
    {
        public bool IsRequired;
        public IToggleSettings ValueSource;

        internal void AddRequiredRule(PolymorphicValidator<SheetItem, SheetItem> validator)
        {
            // IsRequired is read when the rule is added, so it must be set beforehand.
            validator.Add<SheetItem>(new StrictValidator(IsRequired));
        }

        internal void AddSourceRule(PolymorphicValidator<SheetItem, string> validator)
        {
            // ValueSource must be assigned before this runs; FilterText is copied into the filter
            // at this moment, and later changes are not seen.
            validator.Add<string>(new StringFilter(ValueSource.FilterText));
        }
    }

    private sealed class LabelSelector
    {
        public static Func<SheetItem, string> LabelFunc;
        public static Func<SheetItem, string> DisplayLabelFunc;
        public static readonly LabelSelector LabelInstance = new LabelSelector();

        internal string GetLabel(SheetItem item)
        {
            return item.GetName() + ResourceStringLoader.LookupString(1372535064) + MessageFactory.RequiredFieldMessage.ToLocalizedText();
        }

        internal string GetDisplayLabel(SheetItem item)
        {
            // Produces exactly the same text as GetLabel.
            return item.GetName() + ResourceStringLoader.LookupString(1372535064) + MessageFactory.RequiredFieldMessage.ToLocalizedText();
        }
    }
}
