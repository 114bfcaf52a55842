/*
 * Declares a nested singleton holder and a filter whose Matches compares an EntityId with
 * ExpectedValue after casting both to long.
 */
using System;

internal sealed class LongFilterRule : ValidatorBase<IToggleSettings>
{
    [Serializable]
    private sealed class SharedInstanceHolder
    {
        public static readonly LongFilterRule.SharedInstanceHolder Instance = new LongFilterRule.SharedInstanceHolder();
    }

    private sealed class LongMatchFilter
    {
        public EntityId ExpectedValue;

        internal bool Matches(EntityId entityId)
        {
            return (long)entityId == (long)ExpectedValue;
        }
    }
}
