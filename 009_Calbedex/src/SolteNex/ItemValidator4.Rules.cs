namespace SolteNex
{
    internal sealed partial class ItemValidator4
    {
        private void tcy()
        {
            RuleFor((SpatialContext m) => m.Settings.Target).SetValidator(new DefaultRegistry());
        }

        private void tcz()
        {
            RuleForEach((SpatialContext m) => m.Elements).SetValidator(new DefaultRegistry());
        }
    }
}
