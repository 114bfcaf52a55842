/*
 * Validates DrawingUploadSession objects through two nested helpers. RuleConfigurator adds an
 * ItemValidator3, built with its allowEmpty flag, to a polymorphic validator; SelectorCache builds
 * a string around a session's Name.
 */
using System;
using FluentValidation.Validators;

internal sealed class EntityValidator : ValidatorBase<DrawingUploadSession>
{
    private sealed class RuleConfigurator
    {
        /// <summary>
        /// Read each time AddRuleValidator runs, so a change affects only validators added
        /// afterwards.
        /// </summary>
        public bool allowEmpty;

        internal void AddRuleValidator(PolymorphicValidator<DrawingUploadSession, DrawingUploadSession> validator)
        {
            validator.Add<DrawingUploadSession>(new ItemValidator3(allowEmpty));
        }
    }

    [Serializable]
    private sealed class SelectorCache
    {
        public static Func<DrawingUploadSession, string> CachedNameSelector;
        public static readonly SelectorCache Instance = new SelectorCache();

        internal string SelectName(DrawingUploadSession session)
        {
            return ResourceStringLoader.LookupString(1372564708) + session.Name + ResourceStringLoader.LookupString(1372527539);
        }
    }
}
