/*
 * Defines a DocumentSetup validator with two private helpers. One adds an OptionalRule to a
 * polymorphic validator; the other builds title and subtitle labels from a setup.
 */
using System;
using System.Collections.Generic;
using FluentValidation.Validators;

internal sealed class KbValidator : ValidatorBase<DocumentSetup>
{
    private readonly List<string> _names;

    private sealed class ValidatorFlagScope
    {
        public bool includeOptional;

        internal void ApplyRules(PolymorphicValidator<DocumentSetup, DocumentSetup> validator)
        {
            // The rule takes includeOptional's value at the moment of this call, so later changes
            // to the flag do not reach it.
            validator.Add<DocumentSetup>(new OptionalRule(includeOptional));
        }
    }

    [Serializable]
    private sealed class LabelSelectors
    {
        public static Func<DocumentSetup, string> TitleSelector;

        public static Func<DocumentSetup, string> SubtitleSelector;

        public static readonly LabelSelectors Instance = new LabelSelectors();

        internal string SelectTitle(DocumentSetup setup)
        {
            // The label is built as a prefix lookup, then setup.vao, then a suffix lookup shared
            // with SelectSubtitle; only the prefix differs.
            return ResourceStringLoader.LookupString(1372564933) + setup.vao + ResourceStringLoader.LookupString(1372527539);
        }

        internal string SelectSubtitle(DocumentSetup setup)
        {
            return ResourceStringLoader.LookupString(1372565120) + setup.vao + ResourceStringLoader.LookupString(1372527539);
        }
    }
}
