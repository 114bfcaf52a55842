/*
 * Validation for DocumentSetup. Its helpers add a KbValidator controlled by IsRequired and build a
 * name label that wraps the setup's DisplayName between two resource strings.
 */
using System;
using FluentValidation.Validators;

internal sealed class KbValidator2 : ValidatorBase<DocumentSetup>
{
    private sealed class ValidatorRegistrar
    {
        public bool IsRequired;

        internal void AddRule(PolymorphicValidator<DocumentSetup, DocumentSetup> validator)
        {
            // IsRequired is captured when the rule is added.
            validator.Add<DocumentSetup>(new KbValidator(IsRequired));
        }
    }

    private sealed class NameSelector
    {
        public static Func<DocumentSetup, string> NameFunc;
        public static readonly NameSelector DefaultInstance = new NameSelector();

        internal string GetName(DocumentSetup setup)
        {
            // A null DisplayName concatenates as empty, leaving just the two resource strings.
            return ResourceStringLoader.LookupString(1372564708) + setup.DisplayName + ResourceStringLoader.LookupString(1372527539);
        }
    }
}
