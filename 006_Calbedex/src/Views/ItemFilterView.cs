/*
 * Tests a filter state by checking that its ons value equals Target.nht.
 */
using Models;

namespace Views
{
    public sealed partial class ItemFilterView
    {
        private sealed partial class FilterMatcher
        {
            internal bool MatchesFilter(FilterState filter)
            {
                // No other filter field affects the result.
                return filter.ons == Target.nht;
            }
        }
    }
}
