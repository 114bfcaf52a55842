/*
 * Validator over linked items, with predicate holders that compare items and title blocks. An
 * enabled item counts as absent when no scaled title block matches its name and elevation. A title
 * block is unique when every candidate has another name, and distinct when every candidate's scale
 * differs. The static helpers put their reference in a rule object and run it through Any or All.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ValidationRules : ValidatorBase<LinkedItem>
{
    private sealed class ValidationFilter
    {
        public List<TitleBlock> candidates;

        internal bool IsUniqueAmong(TitleBlock titleBlock)
        {
            return ValidationRules.HasUniqueName(titleBlock, candidates);
        }

        internal bool IsAbsentFromList(LinkedItem item)
        {
            // Disabled items are never reported absent. Enabled ones are absent whenever nothing
            // matches, including when the list is empty.
            if (!item.GetIsEnabled())
            {
                return false;
            }
            return !ValidationRules.MatchesAnyTitleBlock(item, candidates);
        }

        internal bool IsValueDistinct(TitleBlock titleBlock)
        {
            return ValidationRules.HasDistinctScale(titleBlock, candidates);
        }

        internal bool IsAbsentFromCandidates(LinkedItem item)
        {
            // Same test as IsAbsentFromList.
            if (!item.GetIsEnabled())
            {
                return false;
            }
            return !ValidationRules.MatchesAnyTitleBlock(item, candidates);
        }
    }

    private sealed class NameRule
    {
        public LinkedItem target;

        internal bool MatchesTarget(TitleBlock titleBlock)
        {
            // A title block without a scale never matches. Otherwise name, elevation, title name
            // and scale go to KeysAndValuesMatch.
            double? scale = titleBlock.GetScale();
            if (scale.HasValue)
            {
                string name = target.Name;
                double value = target.GetElevation();
                string titleName = titleBlock.GetName();
                scale = titleBlock.GetScale();
                return ReportHelpers.KeysAndValuesMatch(name, value, titleName, scale.Value);
            }
            return false;
        }
    }

    private sealed class ValueRule
    {
        public TitleBlock reference;

        internal bool DiffersFromReference(TitleBlock titleBlock)
        {
            // A missing scale on either side counts as not differing, so any such block makes
            // HasDistinctScale false.
            if (reference.GetScale().HasValue)
            {
                if (titleBlock.GetScale().HasValue)
                {
                    return !ReportHelpers.ValuesAreClose(reference.GetScale().Value, titleBlock.GetScale().Value);
                }
            }
            return false;
        }
    }

    private sealed class DistinctNameRule
    {
        public TitleBlock reference;

        internal bool IsDifferentName(TitleBlock titleBlock)
        {
            return titleBlock.GetName() != reference.GetName();
        }
    }

    [Serializable]
    private sealed class SortKeySelectors
    {
        public static readonly SortKeySelectors Instance;

        public static Func<LinkedItem, string> NormalizedNameKey;

        public static Func<LinkedItem, string> FirstKey;

        public static Func<LinkedItem, string> SecondKey;

        static SortKeySelectors()
        {
            Instance = new SortKeySelectors();
        }

        /// <summary>
        /// Each of these three passes the item's Name through a different MessageFactory builder
        /// and returns the localized text.
        /// </summary>
        internal string ToNormalizedName(LinkedItem item)
        {
            return MessageFactory.FromStringSlotTwo(item.Name).ToLocalizedText();
        }

        internal string ToFirstKey(LinkedItem item)
        {
            return MessageFactory.FromStringSlotThree(item.Name).ToLocalizedText();
        }

        internal string ToSecondKey(LinkedItem item)
        {
            return MessageFactory.FromStringSlotFour(item.Name).ToLocalizedText();
        }
    }

    private static bool MatchesAnyTitleBlock(LinkedItem item, List<TitleBlock> titleBlocks)
    {
        NameRule rule = new NameRule();
        rule.target = item;
        return titleBlocks.Any(rule.MatchesTarget);
    }

    private static bool HasUniqueName(TitleBlock titleBlock, List<TitleBlock> titleBlocks)
    {
        DistinctNameRule rule = new DistinctNameRule();
        rule.reference = titleBlock;
        // All is true on an empty list. Any candidate sharing the name, including the block itself
        // if it is listed, makes the result false.
        return titleBlocks.All(rule.IsDifferentName);
    }

    private static bool HasDistinctScale(TitleBlock titleBlock, List<TitleBlock> titleBlocks)
    {
        ValueRule rule = new ValueRule();
        rule.reference = titleBlock;
        // Example: reference scale 2 against candidates with scale 3 and no scale gives false,
        // because the missing scale does not differ. An empty list gives true.
        return titleBlocks.All(rule.DiffersFromReference);
    }
}
