namespace SolteNex
{
    internal sealed partial class ItemValidator4
    {
        private void ConfigureTargetRules()
        {
            RuleFor((SpatialContext m) => m.Settings.Target).SetValidator(new DefaultRegistry());
        }

        private void ConfigureElementRules()
        {
            RuleForEach((SpatialContext m) => m.Elements).SetValidator(new DefaultRegistry());
        }
    }
}
