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
            // Each rule group runs only when its guard holds: a non-null target setting for tcy,
            // and non-empty elements for tcz.
            When((SpatialContext m) => m.Settings?.Target != null, tcy);
            When((SpatialContext m) => !EnumHelpers.IsEmptyOrNull(m.Elements), tcz);
        }
    }
}
