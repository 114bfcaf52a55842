/*
 * Generic tree helpers walk nested collections through a caller-supplied child selector to find
 * matches, count nodes, measure depth and prune in place, each passing its per-call state
 * (predicate, child selector, depth) through a small private class whose method serves as the
 * delegate. Alongside them are a 32-bit FNV-1a style string hash, a mapper that fills an upload
 * file record from a plugin config, user, host services and project info, an XML round-trip
 * helper, by-ref extensions that reassign an ItemCollection value with the result of its own
 * operations, and a validator holding label builders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Calbedex.Plugins.Core.Upload.RPC.Models;


internal static class TreeUtil
{
    /// <summary>
    /// Returns null for null items, otherwise a new list of matches in pre-order visit order;
    /// getChildren must be non-null whenever items has elements, because WalkTree invokes it on
    /// every item.
    /// </summary>
    public static List<T>? FindDescendants<T>(IEnumerable<T>? items, Func<T, IEnumerable<T>>? getChildren, Func<T, bool> predicate) where T : class
    {
        var collector = new MatchCollector<T>();
        collector.Predicate = predicate;
        if (items == null)
        {
            return null;
        }
        collector.Matches = [];
        WalkTree(items, getChildren, collector.AddIfMatch, true);
        return collector.Matches;
    }
    /// <summary>
    /// Depth-first recursion: for A with leaf children B and C, pre-order visits A, B, C and
    /// post-order visits B, C, A. A null child collection ends that branch, and recursion depth
    /// equals tree depth.
    /// </summary>
    public static void WalkTree<T>(IEnumerable<T>? items, Func<T, IEnumerable<T>>? getChildren, Action<T> visit, bool preOrder) where T : class
    {
        if (items == null)
        {
            return;
        }
        foreach (var item in items)
        {
            if (preOrder)
            {
                visit.Invoke(item);
            }

            WalkTree<T>(getChildren!.Invoke(item), getChildren, visit, preOrder);
            if (!preOrder)
            {
                visit.Invoke(item);
            }
        }
    }
    /// <summary>
    /// Sums CountSubtree over the given siblings, recursing through NodeCounter for each level.
    /// </summary>
    public static int CountNodes<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren, bool excludeSelf)
    {
        var counter = new NodeCounter<T>();
        counter.Children = getChildren;
        counter.ExcludeSelf = excludeSelf;
        // The adder delegate is created once per T and kept in a static field, so later calls
        // reuse it.
        return items.Select(counter.CountSubtree).Aggregate(0, IntAdder<T>.CachedAdd ??= IntAdder<T>.Instance.Add);
    }
    /// <summary>
    /// Top-level items count as depth 1; a chain A→B→C yields 3, and an empty items sequence yields
    /// 1 because the aggregate seed is the starting depth.
    /// </summary>
    public static int MaxDepth<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren)
    {
        return MaxDepthFrom(items, getChildren, 1);
    }
    private static int MaxDepthFrom<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren, int depth)
    {
        var tracker = new DepthTracker<T>();
        tracker.Children = getChildren;
        tracker.Depth = depth;
        return items.Aggregate(tracker.Depth, tracker.Deepest);
    }
    /// <summary>
    /// Null input gives null and an empty list gives a new empty list; otherwise the returned list
    /// holds only kept top-level items, while child lists further down are trimmed in place.
    /// </summary>
    public static List<T>? PruneTree<T>(List<T>? items, Func<T, List<T>> getChildren, Func<T, bool> keep)
    {
        var holder = new PredicateHolder<T>();
        holder.Predicate = keep;
        if (items == null)
        {
            return null;
        }
        if (items.Count == 0)
        {
            return [];
        }
        // The lazy query is evaluated once by the foreach and again by ToList, so keep runs twice
        // per top-level item and must answer the same way both times.
        var kept = items.Where(holder.Test);
        foreach (var item in kept)
        {
            PruneChildren(item, getChildren, holder.Predicate);
        }
        return kept.ToList();
    }
    private static void PruneChildren<T>(T node, Func<T, List<T>> getChildren, Func<T, bool> keep)
    {
        List<T> children = getChildren.Invoke(node);
        if (children == null)
        {
            return;
        }
        // Iterating over a copy lets items be removed from the real child list without breaking
        // the enumeration.
        foreach (var child in new List<T>(children))
        {
            if (keep.Invoke(child))
            {
                PruneChildren(child, getChildren, keep);
                continue;
            }

            // IndexOf finds the first equal element, so with duplicate entries the earliest equal
            // one is removed.
            int index = children.IndexOf(child);
            children.RemoveAt(index);
        }
    }
    private sealed class NodeCounter<T0>
    {
        public Func<T0, IEnumerable<T0>> Children = null!;
        public bool ExcludeSelf;
        /// <summary>
        /// A leaf always counts as 1, even with ExcludeSelf; an inner node counts its descendants
        /// plus 1 only when ExcludeSelf is false. For A with leaves B and C that gives 3, or 2 when
        /// excluding self.
        /// </summary>
        internal int CountSubtree(T0 node)
        {
            IEnumerable<T0> children = Children.Invoke(node);
            if (children.Count() != 0)
            {
                return TreeUtil.CountNodes(children, Children, ExcludeSelf) + (!ExcludeSelf ? 1 : 0);
            }
            return 1;
        }
    }
    private sealed class MatchCollector<T0> where T0 : class
    {
        public Func<T0, bool> Predicate = null!;
        public List<T0> Matches = null!;
        internal void AddIfMatch(T0 node)
        {
            if (Predicate.Invoke(node))
            {
                Matches.Add(node);
            }
        }
    }
    private sealed class PredicateHolder<T0>
    {
        public Func<T0, bool> Predicate = null!;
        internal bool Test(T0 node)
        {
            return Predicate.Invoke(node);
        }
    }
    [Serializable]
    private sealed class IntAdder<T0>
    {
        public static Func<int, int, int>? CachedAdd;
        public static readonly IntAdder<T0> Instance = new IntAdder<T0>();
        internal int Add(int left, int right)
        {
            return left + right;
        }
    }
    private sealed class DepthTracker<T0>
    {
        public Func<T0, IEnumerable<T0>> Children = null!;
        public int Depth;
        internal int Deepest(int deepest, T0 node)
        {
            IEnumerable<T0> children = Children.Invoke(node);
            // A leaf reports the current level; otherwise the deepest level among its children is
            // computed one level lower, and the larger of that and the running maximum is kept.
            int depth = children.Count() == 0 ? Depth : TreeUtil.MaxDepthFrom(children, Children, Depth + 1);
            if (deepest <= depth)
            {
                return depth;
            }
            return deepest;
        }
    }
}
/// <summary>
/// Null text hashes to 0, and empty text returns the starting basis unchanged; each UTF-16 char is
/// XORed in whole, then multiplied, wrapping modulo 2^32.
/// </summary>
internal sealed class Fnv1aHash
{
    internal static uint ComputeHash(string text)
    {
        uint hash = default(uint);
        if (text != null)
        {
            hash = 2166136261u;
            int index = 0;
            while (index < text.Length)
            {
                hash = (text[index] ^ hash) * 16777619u;
                index++;
            }
        }

        return hash;
    }
} 
internal sealed class PluginFileMapper : FileUploadMapper<PluginConfig, ProjectInfoRecord>
{
    /// <summary>
    /// Builds a new file record with an empty title, a file name derived from the sanitized display
    /// name, IFC asset type and a shortened identifier.
    /// </summary>
    public override PluginWeb_File CreateFile(PluginConfig config)
    {
        PluginWeb_File file = new PluginWeb_File
        {
            Title = string.Empty
        };
        file.FileName = BuildFileName(config.DisplayName);
        file.NativeCadName = config.DisplayName;
        file.FileAssetType = ModelType.IFC;
        file.NativeFileGuid = ShortGuid.ToShortGuid(config.GetIdentifier());
        return file;
    }
    /// <summary>
    /// Properties always ends non-null: missing services or a null item list give an empty list,
    /// otherwise items are converted using the user's permissions.
    /// </summary>
    public override void ApplySource(PluginWeb_File file, ICalbedexUser user, IHostServices services, Identifier2? modelId = null)
    {
        if (services != null)
        {
            List<PropertyDefinition>? items = services.GetItems();
            if (items != null)
            {
                file.Properties = PluginWebPropertyExtensions.ToPluginWebProperties(items, user?.GetPermissions());
            }
            else
            {
                file.Properties = null;
            }
        }
        else
        {
            file.Properties = null;
        }
        if (file.Properties == null)
        {
            file.Properties = new List<PluginWeb_Property>();
        }
        // A non-blank user email replaces the file name; otherwise the name set by CreateFile
        // stays.
        file.FileName = !string.IsNullOrWhiteSpace(user?.GetEmail()) ? user?.GetEmail() : file.FileName;
        // A BoxPropertyFilter user takes precedence; an Attachment user, or no user with
        // ItemCollectionHolder services, uses the second factory; any other case leaves BoxData as
        // it was.
        if (user is BoxPropertyFilter boxFilter)
        {
            file.BoxData = PluginWeb_BoxData.From(boxFilter);
        }
        else
        {
            if (user is Attachment || (services is ItemCollectionHolder && user == null))
            {
                file.BoxData = PluginWeb_BoxData.From(user as Attachment, services);
            }
        }
    }
    public override void ApplyMetadata(PluginWeb_File file, ProjectInfoRecord info)
    {
        file.BuildingModelExternalId = info.GetTitle();
        file.BuildingModelId = (Identifier2)info.GetLength();
        // The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss string in local time.
        file.LastUpload = info.GetCreatedAt().ToLocalTime().ToString(@"s");
        file.ExistingBimTitle = info.GetDescription();
    }
    internal void ApplyConfiguration(PluginWeb_File file, UploadConfiguration configuration)
    {
        // A null or empty source clears IFCConfiguration to null.
        if (!string.IsNullOrEmpty(configuration.GetSource()))
        {
            var source = configuration.GetSource();
            file.IFCConfiguration = source;
            return;
        }
        file.IFCConfiguration = null;
    }
    private string BuildFileName(string name)
    {
        name = AppUtilities.SanitizeFileName(name);
        return PathHelpers.ReplaceExtension(name, @"no_title");
    }
}
internal static class XmlHelper<T> where T : XmlRootBase
{
    /// <summary>
    /// Null input returns null; the serializer uses the runtime type so derived members are
    /// written, and the empty prefix mapping keeps the default xsi and xsd namespace declarations
    /// out of the output.
    /// </summary>
    public static string Serialize(T value)
    {
        if (value == null)
        {
            return null!;
        }
        XmlSerializer serializer = new XmlSerializer(value.GetType());
        XmlWriterSettings settings = new XmlWriterSettings
        {
            OmitXmlDeclaration = true
        };
        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
        using (StringWriter stringWriter = new StringWriter())
        {
            using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
            {
                namespaces.Add(string.Empty, string.Empty);
                serializer.Serialize(writer, value, namespaces);
                return stringWriter.ToString();
            }
        }
    }
    public static T Deserialize(string xml)
    {
        T result = default(T)!;
        if (xml == null)
        {
            return result;
        }
        // Unlike Serialize, this uses the declared type T; null input returns null.
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(xml))
        {
            result = (T)serializer.Deserialize(reader)!;
        }

        return result;
    }
}


/// <summary>
/// A ref extension requires a value type, so each method overwrites the caller's ItemCollection
/// variable with the collection its operation returns.
/// </summary>
internal static class CbiExtensions
{
    public static void PushItem<T>(this ref ItemCollection<T> collection, T item)
    {
        collection = collection.Add(item);
    }
    /// <summary>
    /// Despite its name, this removes the element at index.
    /// </summary>
    public static void SetIndex<T>(this ref ItemCollection<T> collection, int index)
    {
        collection = collection.RemoveAt(index);
    }
    public static void ClearState<T>(this ref ItemCollection<T> collection)
    {
        ItemCollection<T>.ClearState(ref collection);
    }
}
internal sealed class LabelProvider2 : ValidatorBase<PluginUploadContext>
{
    /// <summary>
    /// FormatLabel embeds the context's source path in a fixed text pattern, while DefaultLabel
    /// always returns the same fixed text; the static fields hold optional delegates for these
    /// builders.
    /// </summary>
    [Serializable]
    private sealed class LabelFactory
    {
        public static Func<PluginUploadContext, string>? PrimaryLabel;
        public static Func<PluginUploadContext, string>? SecondaryLabel;
        public static readonly LabelFactory Instance = new LabelFactory();
        internal string FormatLabel(PluginUploadContext context)
        {
            return @"('" + context.SourcePath + @"', NowTime:toString())";
        }
        internal string DefaultLabel(PluginUploadContext context)
        {
            return @"('no_title_where', NowTime:toString())";
        }
    }
}
