/*
 * Sets up FluentValidation rules for a plugin web file model. The whole model is always checked by
 * an ItemValidator3 that receives the required flag. When the flag is set, the file name is also
 * checked by a StringValidator built from the display options' Excludes.
 */
#region

using FluentValidation;

#endregion

internal sealed class EntityValidator : ValidatorBase<PluginWebFileModel>
{
    /// <summary>
    /// File checks always run; the model extension rule only when the flag is set.
    /// </summary>
    public EntityValidator(IDisplayOptions mapper, bool isRequired)
    {
        // Both rule callbacks read the flag and options from this one shared object.
        ValidationRuleSet rules = new ValidationRuleSet { IsRequired = isRequired, Mapper = mapper };
        RuleFor(file => file).SetInheritanceValidator(rules.AddEntityRule);
        if (isRequired)
        {
            RuleFor(file => file.GetFileName()).SetInheritanceValidator(rules.AddNameRule);
        }
    }

    private sealed class ValidationRuleSet
    {
        public bool IsRequired;

        public IDisplayOptions Mapper;

        internal void AddEntityRule(FluentValidation.Validators.PolymorphicValidator<PluginWebFileModel, PluginWebFileModel> validator)
        {
            validator.Add<PluginWebFileModel>(new ItemValidator3(IsRequired));
        }

        internal void AddNameRule(FluentValidation.Validators.PolymorphicValidator<PluginWebFileModel, string> validator)
        {
            validator.Add(new StringValidator(Mapper.Excludes));
        }
    }

    [Serializable]
    private sealed class DefaultInstanceHolder
    {
        public static readonly EntityValidator.DefaultInstanceHolder Instance = new DefaultInstanceHolder();
    }
}
