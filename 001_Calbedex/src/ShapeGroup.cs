/*
 * Holds three independent pieces: layout geometry elements, a static localization registry, and
 * mapping extensions between site models and project records. ShapeGroup is a composite that
 * forwards every geometry, collection and XML call to each child in list order, while Triangle
 * stores three vertices and reacts only to offset and origin-based scaling. Localizer keeps one
 * active LabelPair and a key-to-text table parsed from it; Initialize or SetLocale must run before
 * Translate returns anything but the key itself. The ViewSite extensions copy fields one by one
 * and convert application lists element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Composite element: it has no geometry of its own and delegates each operation to its children in
/// order, so nested groups recurse.
/// </summary>
internal sealed class ShapeGroup : LayoutElement
{
    public List<LayoutElement> Children;
    public ShapeGroup(List<LayoutElement> children, int firstIndex, int lastIndex)
    {
        Children = children;
        FirstIndex = firstIndex;
        LastIndex = lastIndex;
    }
    /// <summary>
    /// Joins each child's text with a separator after every child, the last one included, between
    /// an opening and a closing token.
    /// </summary>
    public override string ToString()
    {
        string text = StringResolver.Resolve(539553605);
        foreach (LayoutElement child in Children)
        {
            text = text + child.ToString() + StringResolver.Resolve(539593483);
        }
        text += StringResolver.Resolve(539553456);
        return text;
    }
    /// <summary>
    /// The same offset reaches every child, so the whole group shifts by one vector.
    /// </summary>
    public override void AddItem(Point2D offset)
    {
        foreach (LayoutElement child in Children)
        {
            child.AddItem(offset);
        }
    }
    public override void SetScale(double scale)
    {
        foreach (LayoutElement child in Children)
        {
            child.SetScale(scale);
        }
    }
    /// <summary>
    /// Each child scales about the same origin, so the group keeps its shape instead of each child
    /// scaling about its own point.
    /// </summary>
    public override void SetScaleFor(double scale, Point2D origin)
    {
        foreach (LayoutElement child in Children)
        {
            child.SetScaleFor(scale, origin);
        }
    }
    public override void Initialize(Bounds bounds)
    {
        foreach (LayoutElement child in Children)
        {
            child.Initialize(bounds);
        }
    }
    /// <summary>
    /// The shared point and index lists are passed by reference, so every child appends to the same
    /// lists in child order.
    /// </summary>
    public override void Collect(ref List<Point2D> points, ref List<int> indices, Bounds bounds)
    {
        foreach (LayoutElement child in Children)
        {
            child.Collect(ref points, ref indices, bounds);
        }
    }
    /// <summary>
    /// The parts argument is ignored; the result has no children, FirstIndex 0 and LastIndex -1.
    /// </summary>
    public static ShapeGroup Empty(string[] parts)
    {
        return new ShapeGroup(new List<LayoutElement>(), 0, -1);
    }
    /// <summary>
    /// With withIndex set, only LastIndex is written as an attribute; FirstIndex is not serialized.
    /// Children get the same depth value rather than an increased one.
    /// </summary>
    public override XElement ToXml(bool withIndex, int depth = 5)
    {
        XElement element = new XElement(StringResolver.Resolve(539552261));
        if (withIndex)
        {
            element.SetAttributeValue(StringResolver.Resolve(539547491), LastIndex.ToString());
        }
        foreach (LayoutElement child in Children)
        {
            element.Add(child.ToXml(withIndex, depth));
        }
        return element;
    }
    public override bool IsValid()
    {
        return false;
    }
    /// <summary>
    /// The resulting group has FirstIndex 0 and LastIndex equal to index, and every child is parsed
    /// with that same index.
    /// </summary>
    internal static ShapeGroup FromXml(XElement element, int index)
    {
        List<LayoutElement> children = new List<LayoutElement>();
        // Elements returns only direct children, since nested groups parse their own; elements
        // that Parse returns null for are skipped.
        foreach (XElement descendant in element.Elements().ToList())
        {
            LayoutElement child = LayoutElement.Parse(descendant, index);
            if (child == null)
            {
                continue;
            }
            children.Add(child);
        }
        return new ShapeGroup(children, 0, index);
    }
}
/// <summary>
/// Triangle defined by three vertices; LastIndex starts at -1 and neither parser here changes it.
/// </summary>
internal sealed class Triangle : LayoutElement
{
    public Point2D FirstPoint;
    public Point2D SecondPoint;
    public Point2D ThirdPoint;
    public Triangle(Point2D first, Point2D second, Point2D third)
    {
        FirstPoint = first;
        SecondPoint = second;
        ThirdPoint = third;
        LastIndex = -1;
    }
    /// <summary>
    /// Writes a leading token, then the six coordinates in the order X1, Y1, X2, Y2, X3, Y3,
    /// separated by one token and formatted with the invariant culture.
    /// </summary>
    public override string ToString()
    {
        string[] parts = new string[12];
        parts[0] = StringResolver.Resolve(539553128);
        parts[1] = FirstPoint.X.ToString(Culture.InvariantCulture2);
        parts[2] = StringResolver.Resolve(539593378);
        parts[3] = FirstPoint.Y.ToString(Culture.InvariantCulture2);
        parts[4] = StringResolver.Resolve(539593378);
        parts[5] = SecondPoint.X.ToString(Culture.InvariantCulture2);
        parts[6] = StringResolver.Resolve(539593378);
        parts[7] = SecondPoint.Y.ToString(Culture.InvariantCulture2);
        parts[8] = StringResolver.Resolve(539593378);
        parts[9] = ThirdPoint.X.ToString(Culture.InvariantCulture2);
        parts[10] = StringResolver.Resolve(539593378);
        parts[11] = ThirdPoint.Y.ToString(Culture.InvariantCulture2);
        return string.Concat(parts);
    }
    public override void AddItem(Point2D offset)
    {
        FirstPoint += offset;
        SecondPoint += offset;
        ThirdPoint += offset;
    }
    /// <summary>
    /// Does nothing: a triangle only changes size through SetScaleFor, which needs an origin.
    /// </summary>
    public override void SetScale(double scale)
    {
    }
    /// <summary>
    /// Each vertex is scaled about the same origin, so with scale 2 and origin (0,0) the vertex
    /// (1,3) becomes (2,6).
    /// </summary>
    public override void SetScaleFor(double scale, Point2D origin)
    {
        FirstPoint = FirstPoint.ScaleAbout(scale, origin);
        SecondPoint = SecondPoint.ScaleAbout(scale, origin);
        ThirdPoint = ThirdPoint.ScaleAbout(scale, origin);
    }
    /// <summary>
    /// Initialize and Collect do nothing for a triangle, so a group's shared point and index lists
    /// never receive its vertices.
    /// </summary>
    public override void Initialize(Bounds bounds)
    {
    }
    public override void Collect(ref List<Point2D> points, ref List<int> indices, Bounds bounds)
    {
    }
    /// <summary>
    /// Reads parts[1] to parts[6] as X1, Y1, X2, Y2, X3, Y3 and skips parts[0]. The array needs at
    /// least seven entries, and each of these entries must parse with the invariant culture or
    /// double.Parse throws.
    /// </summary>
    public static Triangle FromStrings(string[] parts)
    {
        double firstX = double.Parse(parts[1], Culture.InvariantCulture2);
        Point2D first = new Point2D(firstX, double.Parse(parts[2], Culture.InvariantCulture2));
        Triangle triangle = new Triangle(first, new Point2D(double.Parse(parts[3], Culture.InvariantCulture2), double.Parse(parts[4], Culture.InvariantCulture2)), new Point2D(double.Parse(parts[5], Culture.InvariantCulture2), double.Parse(parts[6], Culture.InvariantCulture2)));
        return triangle;
    }
    /// <summary>
    /// When withIndex is false the conditional yields null, and XElement skips null content, so no
    /// index attribute is written.
    /// </summary>
    public override XElement ToXml(bool withIndex, int depth = 5)
    {
        string format = LayoutElement.Indent(depth);
        return new XElement(StringResolver.Resolve(539553117), new XAttribute(StringResolver.Resolve(539622466), FirstPoint.Format(format)), new XAttribute(StringResolver.Resolve(539616384), SecondPoint.Format(format)), new XAttribute(StringResolver.Resolve(539553107), ThirdPoint.Format(format)), withIndex ? new XAttribute(StringResolver.Resolve(539547491), LastIndex.ToString()) : null);
    }
    public override bool IsValid()
    {
        return true;
    }
    /// <summary>
    /// Each of the three vertex attributes must be present: Attribute returns null for a missing
    /// one, and reading Value then throws.
    /// </summary>
    internal static Triangle FromXml(XElement element)
    {
        Point2D first = Point2D.Parse(element.Attribute(StringResolver.Resolve(539622466)).Value);
        Point2D second = Point2D.Parse(element.Attribute(StringResolver.Resolve(539616384)).Value);
        Triangle triangle = new Triangle(first, second, Point2D.Parse(element.Attribute(StringResolver.Resolve(539553107)).Value));
        return triangle;
    }
}
/// <summary>
/// Static localization state: the active LabelPair, a signature used to detect unchanged resources,
/// and the key-to-text table parsed from that resource's value.
/// </summary>
internal sealed class Localizer
{
    /// <summary>
    /// Invoked with Current at the end of Initialize and of every SetLocale that does not return
    /// early.
    /// </summary>
    private static LocaleChangedHandler localeChanged;
    public static ILocalizationService Provider = new DocumentFileStore();
    public static INameHolder CultureStore = new TagParameter();
    private static string currentSignature = null;
    public static LabelPair Current = null;
    private static Dictionary<string, string> translations = null;
    private static string lastResourceName = null;
    private static Func<string, string, LabelPair> resourceFactory = null;
    /// <summary>
    /// Lock-free subscribe: it combines the handler into the snapshot it last read and retries if
    /// another thread replaced the delegate in between, so concurrent subscriptions are not lost.
    /// </summary>
    public static void AddHandler(LocaleChangedHandler handler)
    {
        LocaleChangedHandler current = localeChanged;
        LocaleChangedHandler expected;
        do
        {
            expected = current;
            LocaleChangedHandler combined = (LocaleChangedHandler)System.Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref localeChanged, combined, expected);
        } while ((object)current != (object)expected);
    }
    /// <summary>
    /// Same compare-and-swap retry loop as AddHandler, using Delegate.Remove; removing a handler
    /// that was never added leaves the delegate unchanged.
    /// </summary>
    public static void RemoveHandler(LocaleChangedHandler handler)
    {
        LocaleChangedHandler current = localeChanged;
        LocaleChangedHandler expected;
        do
        {
            expected = current;
            LocaleChangedHandler remaining = (LocaleChangedHandler)System.Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref localeChanged, remaining, expected);
        } while ((object)current != (object)expected);
    }
    /// <summary>
    /// The factory is stored before LoadResource runs because GetOrAddResource receives it. After
    /// the resource is applied, the culture store is set to the resource's Label, which can
    /// overwrite the cultureName given here.
    /// </summary>
    public static void Initialize(string resourceName, string cultureName, string defaultLanguage, Func<string, string, LabelPair> factory, bool force)
    {
        resourceFactory = factory;
        Provider.SetDefaultLanguage(defaultLanguage);
        if (!string.IsNullOrEmpty(cultureName))
        {
            CultureStore.SetName(cultureName);
        }
        LabelPair resource = LoadResource(resourceName);
        Apply(resource, force);
        if (resource != null)
        {
            CultureStore.SetName(resource.Label);
        }
        localeChanged?.Invoke(Current);
    }
    public static void SetLocale(string cultureName, string defaultLanguage, bool force)
    {
        Provider.SetDefaultLanguage(defaultLanguage);
        if (!string.IsNullOrEmpty(cultureName))
        {
            CultureStore.SetName(cultureName);
        }
        // When a locale is already active and no resource is found, the method returns at once:
        // Current stays unchanged and no handler runs. When nothing is active, a missing resource
        // goes to Apply and clears the state.
        LabelPair resource = Provider.LookupResource(cultureName);
        if (Current != null)
        {
            if (resource == null)
            {
                return;
            }
        }
        Apply(resource, force);
        if (resource != null)
        {
            CultureStore.SetName(resource.Label);
        }
        localeChanged?.Invoke(Current);
    }
    /// <summary>
    /// The lookup is skipped only when a resource is already active and the name matches the last
    /// name used. Whenever nothing new is found, the active Current is returned so that Apply keeps
    /// it.
    /// </summary>
    private static LabelPair LoadResource(string resourceName)
    {
        LabelPair resource = null;
        if (resourceName == null)
        {
            if (Current == null || resourceName != lastResourceName)
            {
                resource = Provider.LookupResource(CultureStore.GetName());
                lastResourceName = resourceName;
            }
        }
        else if (Current == null || resourceName != lastResourceName)
        {
            // Tries to get or create the named resource for the current culture name first, then
            // falls back to a plain lookup by culture name.
            resource = Provider.GetOrAddResource(resourceName, CultureStore.GetName(), resourceFactory) ?? Provider.LookupResource(CultureStore.GetName());
            lastResourceName = resourceName;
        }
        if (resource == null && Current != null)
        {
            return Current;
        }
        return resource;
    }
    public static LabelPair GetCurrent()
    {
        return Current;
    }
    /// <summary>
    /// A null resource clears all three fields, so later Translate calls return their keys
    /// formatted unchanged.
    /// </summary>
    private static void Apply(LabelPair resource, bool force)
    {
        if (resource == null)
        {
            Current = null;
            currentSignature = null;
            translations = null;
            return;
        }
        string signature = Provider.FormatResource(resource);
        // Re-parsing is skipped only when a resource is active, its signature is known and equal
        // to the new one, and force is false; force always rebuilds the table.
        if (Current != null)
        {
            if (currentSignature != null)
            {
                if (currentSignature.Equals(signature))
                {
                    if (!force)
                    {
                        return;
                    }
                }
            }
        }
        Current = resource;
        currentSignature = signature;
        translations = new Dictionary<string, string>();
        // Each non-empty line is split on tabs: column 0 is the key and column 1 is the text, and
        // extra columns are ignored. Lines with no tab are dropped, and a repeated key keeps its
        // last line's text.
        foreach (string line in resource.Value.Split(new char[2]
        {
            '\r',
            '\n'
        }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] columns = line.Split('\t');
            if (columns.Length < 2)
            {
                continue;
            }
            translations[columns[0]] = columns[1];
        }
    }
    public static string Translate(string key)
    {
        return Translate(key, new object[0]);
    }
    /// <summary>
    /// An untranslated key is used as its own format string. Any exception, such as a malformed
    /// format or too few args, is passed to the provider's error handler, and the raw key is
    /// returned.
    /// </summary>
    public static string Translate(string key, object[] args)
    {
        string result;
        try
        {
            if (key == string.Empty)
            {
                return string.Empty;
            }
            string format;
            if (translations == null || !translations.ContainsKey(key))
            {
                format = key;
            }
            else
            {
                format = translations[key];
            }
            // One token in the format text is rewritten before formatting, on translated and
            // untranslated text alike.
            format = format.Replace(StringResolver.Resolve(539613461), StringResolver.Resolve(539593483));
            result = string.Format(format, args);
        }
        catch (Exception ex)
        {
            Provider.GetErrorHandler()(StringResolver.Resolve(539508396) + key + StringResolver.Resolve(539547281), ex);
            result = key;
        }
        return result;
    }
    /// <summary>
    /// The fallback format is used whenever Translate's result equals the key. That happens when
    /// the key has no translation and formats to itself, when translation fails, or when the
    /// translated text is the same as the key.
    /// </summary>
    public static string TranslateOrFormat(string key, string fallbackFormat, object[] args)
    {
        string translated = Translate(key, args);
        if (translated == key)
        {
            return string.Format(fallbackFormat, args);
        }
        return translated;
    }
    public static void SetErrorHandler(Action<string, Exception> handler)
    {
        Provider.SetErrorHandler(handler);
    }
    public static void SetMessageHandler(Action<string> handler)
    {
        Provider.SetMessageHandler(handler);
    }
    /// <summary>
    /// Reports false while no resource has been applied.
    /// </summary>
    public static bool HasTranslation(string key)
    {
        if (translations != null)
        {
            return translations.ContainsKey(key);
        }
        return false;
    }
    public delegate void LocaleChangedHandler(LabelPair current);
}
internal static class ViewSiteExtensions
{
    /// <summary>
    /// A null site gives null. Otherwise the scalar fields are copied and the application list is
    /// converted element by element into a new list, with a null list kept as null.
    /// </summary>
    public static ProjectBase ToDto(this AppModels.ViewSite site)
    {
        if (site != null)
        {
            ProjectBase project = new ProjectBase();
            project.Id = site.ID;
            project.Name = site.Name;
            List<AppModels.ApplicationTypeEnum> applications = site.Applications;
            List<ApplicationKind> kinds = null;
            if (applications != null)
            {
                kinds = applications.ConvertAll<ApplicationKind>(ApplicationTypeConverters.ToAppType);
            }
            project.Applications = kinds;
            project.AdminSiteRightsId = site.AdminSiteRightsID;
            project.ProxyUrl = site.ProxyUrl;
            return project;
        }
        return null;
    }
    public static ProjectBase ToDto(this AppDtoModels.CadModelClient.ViewSite site)
    {
        if (site != null)
        {
            ProjectBase project = new ProjectBase();
            project.Id = site.ID;
            project.Name = site.Name;
            List<AppDtoModels.CadModelClient.ViewSiteApplicationTypeEnum> applications = site.Applications;
            List<ApplicationKind> kinds = null;
            if (applications != null)
            {
                kinds = applications.ConvertAll<ApplicationKind>(ApplicationTypeConverters.ToAppType);
            }
            project.Applications = kinds;
            project.AdminSiteRightsId = site.AdminSiteRightsID;
            project.ProxyUrl = site.ProxyUrl;
            return project;
        }
        return null;
    }
    /// <summary>
    /// Reverse mapping to the client site type. It keeps the same null handling and uses the
    /// view-site converter for each application kind.
    /// </summary>
    public static AppDtoModels.CadModelClient.ViewSite ToProxyViewSite(this ProjectBase project)
    {
        if (project != null)
        {
            AppDtoModels.CadModelClient.ViewSite site = new AppDtoModels.CadModelClient.ViewSite();
            site.ID = project.Id;
            site.Name = project.Name;
            List<ApplicationKind> kinds = project.Applications;
            List<AppDtoModels.CadModelClient.ViewSiteApplicationTypeEnum> applications = null;
            if (kinds != null)
            {
                applications = kinds.ConvertAll<AppDtoModels.CadModelClient.ViewSiteApplicationTypeEnum>(ApplicationTypeConverters.ToViewSiteType);
            }
            site.Applications = applications;
            site.AdminSiteRightsID = project.AdminSiteRightsId;
            site.ProxyUrl = project.ProxyUrl;
            return site;
        }
        return null;
    }
    /// <summary>
    /// Unlike the other three mappers, this one checks for null with an early return. Each
    /// application kind goes through ToApplicationTypeEnum, and a null list stays null.
    /// </summary>
    public static AppModels.ViewSite ToViewSite(this ProjectBase project)
    {
        if (project == null)
        {
            return null;
        }
        AppModels.ViewSite site = new AppModels.ViewSite();
        site.ID = project.Id;
        site.Name = project.Name;
        List<AppModels.ApplicationTypeEnum> applications = null;
        List<ApplicationKind> kinds = project.Applications;
        if (kinds != null)
        {
            applications = kinds.ConvertAll<AppModels.ApplicationTypeEnum>(ApplicationTypeConverters.ToApplicationTypeEnum);
        }
        site.Applications = applications;
        site.AdminSiteRightsID = project.AdminSiteRightsId;
        site.ProxyUrl = project.ProxyUrl;
        return site;
    }
}
