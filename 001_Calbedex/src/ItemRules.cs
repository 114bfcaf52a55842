/*
 * DocumentRecord validator whose nested singleton holds two delegate slots, plus an emptiness test
 * and a not-registered message builder.
 */
using System;

internal sealed class ItemRules : ValidatorBase<DocumentRecord>
{
    private sealed class RuleCache
    {
        public static readonly ItemRules.RuleCache Instance = new ItemRules.RuleCache();
        public static Func<DocumentRecord, bool> IsEmptyFilter;
        public static Func<DocumentRecord, string> ItemDescriber;

        /// <summary>
        /// Empty means no Owner and an Index of zero; a record with an owner is never empty.
        /// </summary>
        internal bool IsEmpty(DocumentRecord obj)
        {
            if (obj.Owner != null)
            {
                return false;
            }

            return obj.Index == 0;
        }

        internal string Describe(DocumentRecord obj)
        {
            return "Category type '" + obj.Name + "' not registered";
        }
    }
}
