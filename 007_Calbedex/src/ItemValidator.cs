/*
 * Validates CadItem objects with FluentValidation. The constructor registers three conditional
 * rule sets: one depends on IsEnabled, and the other two depend on whether Owner is null.
 * Validation stops at the first failing rule. Static helpers split a string around looked-up
 * marker text and test whether a string parses as XML. The nested ValidationRuleCache pairs static
 * delegate fields with instance methods of matching signatures. Each method is either a yes/no
 * test on an item or a message that embeds the item's FileExternalId, sometimes with one measured
 * value.
 */
using FluentValidation;
using System;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Class is used to validate CadItem objects. The rule sets are applied depending on the state of the item.
/// </summary>
internal sealed partial class ItemValidator : ValidatorBase<CadItem>
{
    public ItemValidator()
    {
        // With class-level cascade set to Stop, FluentValidation runs no further rules after the
        // first one that fails, so the order of the When blocks below decides which failure is
        // reported.
        ClassLevelCascadeMode = CascadeMode.Stop;
        When(e => e.IsEnabled(), khr);
        // The two conditions on Owner are complementary, so exactly one of khs and kht applies to
        // any item.
        When(e => e.Owner == null, khs);
        When(e => e.Owner != null, kht);
    }

    /// <summary>
    /// Returns the part of str before the first ordinal match of the looked-up marker. If the
    /// marker starts at index 5, the first five characters come back, and with no match the whole
    /// string is returned. A null str throws on IndexOf.
    /// </summary>
    private static string GetTextBeforeTopicValue(string str)
    {
        int indexof = str.IndexOf(ResourceStringLoader.LookupString(1372581596), StringComparison.Ordinal);
        if (indexof == 0)
        {
            return string.Empty;
        }
        if (indexof == -1)
        {
            return str;
        }
        return str.Substring(0, indexof);
    }

    /// <summary>
    /// Returns str from the first marker through to the end, marker included. When the first marker
    /// is absent, it falls back to a second looked-up marker.
    /// </summary>
    private static string GetTopicValueFragment(string str)
    {
        int indexof = str.IndexOf(ResourceStringLoader.LookupString(1372581596), StringComparison.Ordinal);
        if (indexof < 0)
        {
            indexof = str.IndexOf(ResourceStringLoader.LookupString(1372581559), StringComparison.Ordinal);
        }
        // If neither marker occurs, indexof is still -1 and Substring throws
        // ArgumentOutOfRangeException, so callers must pass a string containing one of the two
        // markers.
        return str.Substring(indexof);
    }

    /// <summary>
    /// Checks whether given string can be parsed as xml.
    /// </summary>
    /// <param name="str">String to check</param>
    /// <returns>Whether the string is well-formed xml or not</returns>
    private static bool ParsesAsXml(string str)
    {
        // Only XmlException is caught, so any other exception from XDocument.Parse reaches the
        // caller; the parsed document itself is discarded.
        try
        {
            XDocument.Parse(str);
            return true;
        }
        catch (XmlException)
        {
            return false;
        }
    }

    /// <summary>
    /// Holds one static delegate field per rule method below, plus a single shared Instance whose
    /// methods match those delegate signatures.
    /// </summary>
    [Serializable]
    private sealed class ValidationRuleCache
    {
        public static Func<CadItem, bool> IsPayloadValidRule;
        public static Func<CadItem, string> DefaultMessageRule;
        public static Func<byte[], bool> HasMinimumBytesRule;
        public static Func<CadItem, string> BuildPrefixedNameRule;
        public static Func<CadItem, string> FormatLengthMessageRule;
        public static Func<CadItem, bool> HasFileReferenceRule;
        public static Func<CadItem, string> BuildNameMessageRule;
        public static Func<CadItem, bool> IsValueMissingRule;
        public static Func<CadItem, bool> HasDescriptionRule;
        public static Func<CadItem, string> BuildTitleMessageRule;
        public static Func<CadItem, bool> IsEmptyValueRule;
        public static Func<CadItem, string> FormatSizeMessageRule;
        public static Func<CadItem, string> FormatCountMessageRule;
        public static Func<CadItem, string> FormatDateMessageRule;
        public static Func<CadItem, bool> HasValueRule;
        public static Func<CadItem, string> BuildRequiredMessageRule;
        public static Func<CadItem, string> BuildLengthMessageRule;
        public static Func<CadItem, string> BuildRangeMessageRule;
        public static Func<CadItem, string> BuildFormatMessageRule;
        public static Func<CadItem, string> BuildPatternMessageRule;
        public static Func<CadItem, string> BuildEmailMessageRule;
        public static Func<CadItem, bool> HasParsedValueRule;
        public static Func<CadItem, string> BuildUniqueMessageRule;
        public static Func<CadItem, string> BuildExistsMessageRule;
        public static Func<CadItem, string> BuildCustomMessageRule;
        /// <summary>
        /// Created once when the type is initialised; the rule methods read no instance state, so
        /// one object serves all callers.
        /// </summary>
        public static readonly ValidationRuleCache Instance = new ValidationRuleCache();

        internal bool IsPayloadValid(CadItem item)
        {
            return item.IsEnabled();
        }

        internal string DefaultMessage(CadItem item)
        {
            // Returns the same looked-up text for every item; the item argument is not read.
            return ResourceStringLoader.LookupString(1372580500);
        }

        internal bool HasMinimumBytes(byte[] bytes)
        {
            // Passes only for arrays longer than 8 bytes, so 8 bytes fails and 9 passes. A null
            // array throws on Length.
            return bytes.Length > 8;
        }

        /// <summary>
        /// Builds the message as a looked-up prefix, then FileExternalId, then a looked-up suffix.
        /// The sibling Build...Message methods follow the same three-part shape with other resource
        /// texts.
        /// </summary>
        internal string BuildPrefixedName(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580477) + item.FileExternalId + ResourceStringLoader.LookupString(1372580461);
        }

        internal string FormatLengthMessage(CadItem item)
        {
            // Reading Data.Length throws if Data is null, so this message assumes Data is set.
            return string.Format(ResourceStringLoader.LookupString(1372580388), item.FileExternalId, item.Data.Length);
        }

        internal bool HasFileReference(CadItem item)
        {
            // True whenever GeometrySelection is set, regardless of its contents.
            return item.GeometrySelection != null;
        }

        internal string BuildNameMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580477) + item.FileExternalId + ResourceStringLoader.LookupString(1372581358);
        }

        /// <summary>
        /// Same test as IsEmptyValue, and the negation of HasValue.
        /// </summary>
        internal bool IsValueMissing(CadItem item)
        {
            return item.Owner == null;
        }

        internal bool HasDescription(CadItem item)
        {
            // True only when BoundingVolume is neither null nor empty.
            return !string.IsNullOrEmpty(item.BoundingVolume);
        }

        internal string BuildTitleMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372581296) + item.FileExternalId + ResourceStringLoader.LookupString(1372581285);
        }

        internal bool IsEmptyValue(CadItem item)
        {
            return item.Owner == null;
        }

        /// <summary>
        /// FileExternalId and Width fill format items 0 and 1 of the looked-up format string.
        /// FormatCountMessage and FormatDateMessage do the same with PolygonCount and ElementCount.
        /// </summary>
        internal string FormatSizeMessage(CadItem item)
        {
            return string.Format(ResourceStringLoader.LookupString(1372581201), item.FileExternalId, item.Width);
        }

        internal string FormatCountMessage(CadItem item)
        {
            return string.Format(ResourceStringLoader.LookupString(1372581140), item.FileExternalId, item.PolygonCount);
        }

        internal string FormatDateMessage(CadItem item)
        {
            return string.Format(ResourceStringLoader.LookupString(1372581057), item.FileExternalId, item.ElementCount);
        }

        internal bool HasValue(CadItem item)
        {
            return item.Owner != null;
        }

        /// <summary>
        /// These message builders share one looked-up prefix and differ only in the suffix placed
        /// after FileExternalId.
        /// </summary>
        internal string BuildRequiredMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580986) + item.FileExternalId + ResourceStringLoader.LookupString(1372580949);
        }

        internal string BuildLengthMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580986) + item.FileExternalId + ResourceStringLoader.LookupString(1372580917);
        }

        internal string BuildRangeMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580986) + item.FileExternalId + ResourceStringLoader.LookupString(1372581884);
        }

        internal string BuildFormatMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580986) + item.FileExternalId + ResourceStringLoader.LookupString(1372581851);
        }

        internal string BuildPatternMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580986) + item.FileExternalId + ResourceStringLoader.LookupString(1372581793);
        }

        internal string BuildEmailMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580986) + item.FileExternalId + ResourceStringLoader.LookupString(1372581775);
        }

        internal bool HasParsedValue(CadItem item)
        {
            // Dereferences Owner, so this rule is only meaningful when Owner is non-null.
            return item.Owner.sqy() != null;
        }

        internal string BuildUniqueMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372581723) + item.FileExternalId + ResourceStringLoader.LookupString(1372581710);
        }

        internal string BuildExistsMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580986) + item.FileExternalId + ResourceStringLoader.LookupString(1372581657);
        }

        internal string BuildCustomMessage(CadItem item)
        {
            return ResourceStringLoader.LookupString(1372580986) + item.FileExternalId + ResourceStringLoader.LookupString(1372581625);
        }
    }
}
