using FluentValidation;
using FluentValidation.Validators;

namespace SolteNex
{
    internal sealed partial class ItemValidator4 : ValidatorBase<SpatialContext>
    {
        public ItemValidator4()
        {
            // ClassLevelCascadeMode Stop ends validation after the first failing rule.
            ClassLevelCascadeMode = CascadeMode.Stop;
            // Each rule group runs only when its guard holds: a non-null target setting for ConfigureTargetRules,
            // and non-empty elements for ConfigureElementRules.
            When((SpatialContext m) => m.Settings?.Target != null, ConfigureTargetRules);
            When((SpatialContext m) => !EnumHelpers.IsEmptyOrNull(m.Elements), ConfigureElementRules);
        }
    }
}
