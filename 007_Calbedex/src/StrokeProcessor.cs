/// <summary>
/// Turns one drawing file into lists of StrokeGroup, each holding tags, an optional anchor point,
/// closed rings (paths) and extra rings (holes). ParseFile asks ProcessExporter for a text stream
/// of one layer, or of every layer when the layer is null, and reads it line by line. The public
/// loaders call ParseFile once per layer, then split groups, nest rings, attach inner rings, match
/// rings to groups by anchor point or clip them. The lists returned by the getters are live and
/// shared by reference, so most steps change their inputs in place rather than return copies.
/// SaveStrokes writes the finished groups out as XML.
/// </summary>
internal sealed class StrokeProcessor
{
/// <summary>
/// Key/value pair read from a Bilgi line or added by AddTitleTag; SplitGroups copies Tag
/// references, so split parts share the same Tag objects.
/// </summary>
public sealed class Tag
{
public string Key;
public string Value;
public Tag(string key, string value)
{
Key = key;
Value = value;
}
}
/// <summary>
/// Adds a Baslik tag holding the given title to each group that has none; a Baslik tag already read
/// from the file is kept unchanged.
/// </summary>
private static void AddTitleTag(System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups, string title)
{
foreach (var group in groups)
{
bool hasTitle = false;
foreach (var tag in group.GetTags())
{
if (tag.Key == "Baslik")
{
hasTitle = true;
}
}
if (!hasTitle)
{
group.GetTags().Add(new StrokeProcessor.Tag("Baslik", title));
}
}
}
/// <summary>
/// Gives each anchored group the paths of the first candidate whose rings all agree on the anchor,
/// then takes that candidate out of the list, so a candidate goes to at most one group; groups
/// without an anchor are skipped.
/// </summary>
private static void AssignPathsByAnchor(System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups, System.Collections.Generic.List<StrokeProcessor.StrokeGroup> candidates, bool keepUnmatched)
{
foreach (var group in groups)
{
if (!group.Anchor.HasValue)
{
continue;
}
StrokeProcessor.StrokeGroup match = null;
foreach (var candidate in candidates)
{
// Starts true only when the candidate has paths, so a candidate with no paths can never match.
bool inside = candidate.GetPaths().Count > 0;
foreach (var path in candidate.GetPaths())
{
bool positive = PolygonGeometry.HasPositiveArea(path);
bool contains = PolygonGeometry.RayCastInside(group.Anchor.Value, path);
// The anchor must be inside every positive-area ring and outside every other ring; an anchor
// inside an outer ring but also inside a reversed hole ring fails.
inside = inside && (positive ? contains : !contains);
}
if (inside)
{
match = candidate;
group.GetPaths().AddRange(candidate.GetPaths());
break;
}
}
if (match != null)
{
candidates.Remove(match);
}
}
// With keepUnmatched, each leftover candidate becomes a new group with its paths and holes but no
// tags and no anchor; otherwise leftovers are dropped.
if (keepUnmatched)
{
foreach (var candidate in candidates)
{
StrokeProcessor.StrokeGroup copy = new StrokeProcessor.StrokeGroup();
copy.GetPaths().AddRange(candidate.GetPaths());
copy.GetHoles().AddRange(candidate.GetHoles());
groups.Add(copy);
}
}
}
/// <summary>
/// Returns true for an empty point list, which is why callers check that the first path is
/// non-empty before calling.
/// </summary>
private static bool ContainsAll(System.Collections.Generic.List<Vector2> outline, System.Collections.Generic.List<Vector2> points)
{
foreach (var point in points)
{
if (!PolygonGeometry.RayCastInside(point, outline))
{
return false;
}
}
return true;
}
/// <summary>
/// Sorts groups by how their first paths nest. Example: square A holds B, and B holds C. The first
/// pass finds A, which no other first path contains. The second pass, over B and C only, finds C
/// inside B and adds C. B is left and goes to AttachInnerPaths, which reverses it and appends it to
/// A's paths. A becomes a square with a hole, and C stays a separate island.
/// </summary>
private static System.Collections.Generic.List<StrokeProcessor.StrokeGroup> ResolveNesting(System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups, bool keepOrphans)
{
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> outer = new System.Collections.Generic.List<StrokeProcessor.StrokeGroup>();
foreach (var group in groups)
{
// Groups with no paths are skipped here and never land in the outer list, but they stay in groups
// and reach AttachInnerPaths, which skips them too.
if (group.GetPaths().Count == 0)
{
continue;
}
// A group whose first path has no points is neither outer nor tested, so it stays in groups and
// goes on to AttachInnerPaths.
if (group.GetPaths()[0].Count != 0)
{
bool nested = false;
foreach (var other in groups)
{
if (other.GetPaths().Count != 0 && other.GetPaths()[0].Count != 0 && group != other && ContainsAll(other.GetPaths()[0], group.GetPaths()[0]))
{
nested = true;
break;
}
}
if (!nested)
{
outer.Add(group);
}
}
}
// Outer groups are removed first, so the second pass tests containment only among the nested
// groups.
groups.RemoveAll(group => outer.Contains(group));
foreach (var inner in groups)
{
if (inner.GetPaths().Count != 0 && inner.GetPaths()[0].Count != 0)
{
foreach (var other in groups)
{
if (other.GetPaths().Count != 0 && other.GetPaths()[0].Count != 0 && inner != other && ContainsAll(other.GetPaths()[0], inner.GetPaths()[0]))
{
// A group is added once, for its first container.
outer.Add(inner);
break;
}
}
}
}
// What is left are groups nested one level deep, plus any with empty first paths; these are
// attached as inner rings.
groups.RemoveAll(group => outer.Contains(group));
AttachInnerPaths(outer, groups, keepOrphans);
return outer;
}
/// <summary>
/// Drops repeated inner groups, then moves each path of the kept groups into the first target whose
/// path contains the path's first vertex. Paths with no container become their own groups when
/// keepOrphans is set and are otherwise dropped.
/// </summary>
private static void AttachInnerPaths(System.Collections.Generic.List<StrokeProcessor.StrokeGroup> targets, System.Collections.Generic.List<StrokeProcessor.StrokeGroup> inner, bool keepOrphans)
{
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> unique = new System.Collections.Generic.List<StrokeProcessor.StrokeGroup>();
foreach (var group in inner)
{
if (group.GetPaths().Count == 0)
{
continue;
}
bool duplicate = false;
if (group.GetPaths().Count == 0)
{
continue;
}
foreach (var existing in unique)
{
Polygon first = new Polygon(group.GetPaths()[0]);
Polygon second = new Polygon(existing.GetPaths()[0]);
// Two groups count as the same ring when their first paths have an exactly equal Center() of
// GetIndex() and an exactly equal Area(), for example the same outline drawn twice.
if (first.GetIndex().Center() == second.GetIndex().Center() && first.Area() == second.Area())
{
duplicate = true;
}
}
if (!duplicate)
{
unique.Add(group);
}
}
foreach (var group in unique)
{
foreach (var path in group.GetPaths())
{
// Empty paths are skipped because path[0] is needed for the containment test.
if (path.Count > 0)
{
bool attached = false;
foreach (var target in targets)
{
foreach (var targetPath in target.GetPaths())
{
if (PolygonGeometry.RayCastInside(path[0], targetPath))
{
// Reverses the list in place, so the same list object, still referenced by the inner group, now
// has its winding flipped too.
path.Reverse();
target.GetPaths().Add(path);
attached = true;
break;
}
}
if (attached)
{
break;
}
}
if (!attached)
{
if (keepOrphans)
{
path.Reverse();
StrokeProcessor.StrokeGroup orphan = new StrokeProcessor.StrokeGroup();
orphan.GetPaths().Add(path);
// Orphan groups are added to targets, so later inner paths can be attached to them.
targets.Add(orphan);
}
}
}
}
}
}
/// <summary>
/// Makes one new group per path and one per hole. Each copies the original tag references but not
/// the anchor. Example: a group with 2 paths and 1 hole gives 3 groups, and an empty group gives
/// none.
/// </summary>
private static System.Collections.Generic.List<StrokeProcessor.StrokeGroup> SplitGroups(System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups)
{
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> result = new System.Collections.Generic.List<StrokeProcessor.StrokeGroup>();
foreach (var group in groups)
{
foreach (var path in group.GetPaths())
{
StrokeProcessor.StrokeGroup part = new StrokeProcessor.StrokeGroup();
part.GetTags().AddRange(group.GetTags());
part.GetPaths().Add(path);
result.Add(part);
}
foreach (var hole in group.GetHoles())
{
StrokeProcessor.StrokeGroup part = new StrokeProcessor.StrokeGroup();
part.GetTags().AddRange(group.GetTags());
part.GetHoles().Add(hole);
result.Add(part);
}
}
return result;
}
private static BoundingBox2 GetBounds(System.Collections.Generic.List<Vector2> points)
{
BoundingBox2 bounds = new BoundingBox2();
foreach (var point in points)
{
bounds.Expand(point);
}
return bounds;
}
/// <summary>
/// Runs each group's paths through ClipPaths against every path of every subtract group in turn, so
/// each clip works on the result of the one before. Holes are not touched.
/// </summary>
private static void SubtractGroups(System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups, System.Collections.Generic.List<StrokeProcessor.StrokeGroup> subtract)
{
if (subtract.Count == 0)
{
return;
}
foreach (var group in groups)
{
// Works on a copy because the group's own list is cleared below; without the copy, a subtract set
// with no paths would leave paths pointing at the cleared list and lose every path.
System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> paths = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2>>(group.GetPaths());
foreach (var other in subtract)
{
foreach (var path in other.GetPaths())
{
paths = ClipPaths(paths, path);
}
}
// Clears the existing list object in place, so anything holding a reference to it sees the new
// paths.
group.GetPaths().RemoveAll(path => true);
group.GetPaths().AddRange(paths);
}
}
/// <summary>
/// Boxes overlap only when on both axes twice the centre distance is less than the sum of sizes.
/// Example: centres at x 0 and 3 with widths 2 and 4 give 6 &lt; 6, false, so boxes that only touch
/// do not overlap.
/// </summary>
private static bool BoundsOverlap(BoundingBox2 first, BoundingBox2 second)
{
double distanceX = System.Math.Abs(first.Center().X - second.Center().X) * 2.0;
if (!(distanceX < first.Size().X + second.Size().X))
{
return false;
}
return System.Math.Abs(first.Center().Y - second.Center().Y) * 2.0 < (first.Size().Y + second.Size().Y);
}
/// <summary>
/// Paths whose bounding box misses the clip's box are kept unchanged. The others are replaced by
/// the rings of the PathSet Subtract result, and a result with zero rings drops the path.
/// </summary>
private static System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> ClipPaths(System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> paths, System.Collections.Generic.List<Vector2> clip)
{
System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> result = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2>>();
BoundingBox2 clipBounds = GetBounds(clip);
foreach (var path in paths)
{
if (BoundsOverlap(GetBounds(path), clipBounds))
{
PathSet target = new PathSet(path);
PathSet clipSet = new PathSet(clip);
PathSet clipped = clipSet.Subtract(target, 0, false, 8);
for (int i = 0; i < clipped.RingCount(); i++)
{
result.Add(clipped.GetRing(i).GetVertices());
}
}
else
{
result.Add(path);
}
}
return result;
}
/// <summary>
/// Order matters. Inner rings are attached to boundaries before anchor matching, so an anchor that
/// lies in a hole fails the test. Subtraction runs after matching, so it clips the assigned paths.
/// Extra-layer groups are appended after subtraction and are not clipped.
/// </summary>
public static System.Collections.Generic.List<StrokeProcessor.StrokeGroup> LoadStrokes(string filePath, string extraLayer, string boundaryLayer, string titleLayer, string innerLayer, string subtractLayer, bool keepOpen)
{
// A missing file makes ParseFile return null, and the foreach in AddTitleTag then throws
// NullReferenceException.
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups = ParseFile(filePath, titleLayer, false, keepOpen, false);
AddTitleTag(groups, titleLayer);
// Split so that each boundary ring can be matched to an anchor on its own.
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> boundaries = SplitGroups(ParseFile(filePath, boundaryLayer, !keepOpen, keepOpen, false));
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> inner = ParseFile(filePath, innerLayer, true, false, false);
AttachInnerPaths(boundaries, inner, keepOpen);
AssignPathsByAnchor(groups, boundaries, keepOpen);
if (subtractLayer != null)
{
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> subtract = ParseFile(filePath, subtractLayer, false, keepOpen, false);
SubtractGroups(groups, subtract);
}
if (extraLayer != null)
{
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> extra = SplitGroups(ParseFile(filePath, extraLayer, !keepOpen, keepOpen, false));
extra = ResolveNesting(extra, false);
AddTitleTag(extra, extraLayer);
groups.AddRange(extra);
}
return groups;
}
/// <summary>
/// Merges each main layer with its optional extra layer before nesting, so rings from both can form
/// holes in each other. Each pair is nested and titled separately, and the second set is appended
/// after the first.
/// </summary>
public static System.Collections.Generic.List<StrokeProcessor.StrokeGroup> LoadCombined(string filePath, string firstLayer, string secondLayer, bool detailed, string firstExtraLayer, string secondExtraLayer)
{
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> first = SplitGroups(ParseFile(filePath, firstLayer, true, false, detailed));
if (!string.IsNullOrEmpty(firstExtraLayer))
{
first.AddRange(SplitGroups(ParseFile(filePath, firstExtraLayer, true, false, detailed)));
}
first = ResolveNesting(first, false);
AddTitleTag(first, firstLayer);
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> second = SplitGroups(ParseFile(filePath, secondLayer, true, false, false));
if (!string.IsNullOrEmpty(secondExtraLayer))
{
second.AddRange(SplitGroups(ParseFile(filePath, secondExtraLayer, true, false, false)));
}
second = ResolveNesting(second, false);
AddTitleTag(second, secondLayer);
first.AddRange(second);
return first;
}
/// <summary>
/// Reads every layer with no nesting, no title tags and no open rings; returns null when the file
/// is missing.
/// </summary>
public static System.Collections.Generic.List<StrokeProcessor.StrokeGroup> LoadFile(string filePath)
{
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups = ParseFile(filePath, null, true, false, false);
return groups;
}
/// <summary>
/// Reads keyword lines from the exporter's stream. Baslat sets a base scale and Olcek sets the
/// current scale. Eleman starts a group. Sinir reads one ring into the current group, and Bilgi
/// adds a tag to it.
/// </summary>
public static System.Collections.Generic.List<StrokeProcessor.StrokeGroup> ParseFile(string filePath, string layer, bool strict, bool keepOpen, bool detailed)
{
if (!System.IO.File.Exists(filePath))
{
return null;
}
System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups = new System.Collections.Generic.List<StrokeProcessor.StrokeGroup>();
// Set before any parsing so the thread culture is invariant while the exporter and parsers run.
Cultures.SetInvariantThreadCulture();
System.IO.StreamReader[] readers = new System.IO.StreamReader[50];
readers[0] = ProcessExporter.ExportPackage(filePath, layer, strict, detailed, 1200, 2E+10);
double baseScale = 1.0;
double scale = 1.0;
StrokeProcessor.StrokeGroup current = null;
System.Collections.Generic.Dictionary<Vector2, int> pointCache = new System.Collections.Generic.Dictionary<Vector2, int>();
// Only slot 0 is filled here; null slots are skipped.
for (int index = 0; index < 50; index++)
{
if (readers[index] != null)
{
try
{
string line;
while ((line = readers[index].ReadLine()) != null)
{
string[] parts = line.Split(new char[] {
' ',
','
}, System.StringSplitOptions.RemoveEmptyEntries);
if (parts.Length < 1)
{
continue;
}
string keyword = parts[0];
if (keyword == "Baslat")
{
baseScale = double.Parse(parts[1], Cultures.Numbers);
continue;
}
if (keyword == "Olcek")
{
scale = double.Parse(parts[1], Cultures.Numbers);
// Olcek 0 falls back to the base scale, which is 1.0 unless Baslat changed it, or to 0.001 when
// the base scale is also 0.
if (scale == 0.0)
{
scale = baseScale == 0.0 ? 0.001 : baseScale;
}
continue;
}
if (keyword == "Eleman")
{
// The group is listed at once, so an Eleman with no Sinir or Bilgi lines still gives an empty
// group.
current = new StrokeProcessor.StrokeGroup();
groups.Add(current);
if (parts.Length > 2)
{
// The anchor uses the scale in force at this line; a later Olcek does not rescale it.
current.Anchor = new System.Nullable<Vector2>(new Vector2(double.Parse(parts[1], Cultures.Numbers) * scale, double.Parse(parts[2], Cultures.Numbers) * scale));
}
continue;
}
if (keyword == "Sinir")
{
// Gets the same reader, so the while loop resumes from wherever this call leaves the stream;
// pointCache is shared by every boundary in the file.
CompositeNode node = DrawingConverter.ReadTextEntities(readers[index], new Vector2(double.MinValue, double.MinValue), new Vector2(double.MaxValue, double.MaxValue), false, pointCache);
if (node == null)
{
continue;
}
System.Collections.Generic.List<ElementBase> ordered = new System.Collections.Generic.List<ElementBase>();
System.Collections.Generic.List<ElementBase> leading = new System.Collections.Generic.List<ElementBase>();
// Elements before the first LineSegment are moved to the end, so the chain starts at a line.
// Example: [Arc, Arc, Line, Arc] becomes [Line, Arc, Arc, Arc]. With no LineSegment the order
// stays the same.
foreach (ElementBase element in node.children)
{
if (element is LineSegment || ordered.Count > 0)
{
ordered.Add(element);
}
else
{
leading.Add(element);
}
}
if (System.Linq.Enumerable.Count(leading) > 0)
{
ordered.AddRange(leading);
}
System.Collections.Generic.List<Vector2> segment = new System.Collections.Generic.List<Vector2>();
System.Collections.Generic.List<Vector2> ring = new System.Collections.Generic.List<Vector2>();
foreach (var element in ordered)
{
System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
element.SetScale(scale);
if (segment.Count == 0)
{
segment = new System.Collections.Generic.List<Vector2>();
element.Collect(ref segment, ref indices, null);
// An element giving fewer than 2 points is dropped, so the next element is tried again as the
// first.
if (segment.Count < 2)
{
segment.Clear();
}
else
{
// Takes only even-indexed points; 5 collected points add indices 0, 2 and 4.
for (int i = 0; i < segment.Count; i += 2)
{
ring.Add(segment[i]);
}
}
}
else
{
var previous = segment;
segment = new System.Collections.Generic.List<Vector2>();
element.Collect(ref segment, ref indices, null);
if (segment.Count < 2)
{
// Keeps the last usable segment, so the join test always compares against real points.
segment = previous;
}
else
{
Vector2 last = previous[previous.Count - 1];
Vector2 start = segment[0];
Vector2 end = segment[segment.Count - 1];
// Reverses a segment whose end is nearer the chain's last point than its start. Example: the chain
// ends at (10,0) and the segment runs (10,5)→(10,0); 5 > 0, so it is reversed and runs away from
// (10,0).
if (last.DistanceTo(start) > last.DistanceTo(end))
{
segment.Reverse();
}
for (int i = 0; i < segment.Count; i += 2)
{
ring.Add(segment[i]);
}
}
}
}
System.Collections.Generic.List<Vector2> cleaned = new System.Collections.Generic.List<Vector2>();
// A boundary that produced no usable element gives an empty ring, which is skipped.
if (ring.Count == 0)
{
continue;
}
Vector2 previousPoint = ring[0];
cleaned.Add(previousPoint);
for (int i = 1; i < ring.Count; i++)
{
Vector2 point = ring[i];
// Compares each point with the raw point before it rather than the last kept point, so a run of
// steps each within 1e-6 is all dropped.
if (point.DistanceTo(previousPoint) > 1E-06)
{
cleaned.Add(point);
}
previousPoint = point;
}
ring = cleaned;
Vector2 endPoint = segment[segment.Count - 1];
// Closed when the last segment's final point lies within 0.05 of the ring's first point.
bool open = endPoint.DistanceTo(ring[0]) > 5E-2;
if (ring.Count < 2)
{
ring.Add(segment[segment.Count - 1]);
open = true;
}
// Closed rings with more than 2 points become paths. Open or short rings go to holes only when
// keepOpen is set and are otherwise dropped.
if (ring.Count > 2 && !open)
{
current.GetPaths().Add(ring);
}
else if (keepOpen && ring.Count > 0)
{
current.GetHoles().Add(ring);
}
// The reversal happens after the ring is stored; because the list is stored by reference, every
// stored ring ends up with positive area.
if (PolygonGeometry.HasPositiveArea(ring))
{
continue;
}
ring.Reverse();
continue;
}
if (keyword == "Bilgi")
{
// A Bilgi line before any Eleman is ignored; the second token is the key, and with only two tokens
// the value is empty.
if (current != null)
{
string value = string.Empty;
if (System.Linq.Enumerable.Count(parts) > 2)
{
// The value runs from the third token to the end of the line, so values with spaces or commas stay
// whole.
value = line.Substring(line.IndexOf(parts[2], line.IndexOf(parts[1], line.IndexOf(parts[0]) + parts[0].Length) + parts[1].Length));
}
current.GetTags().Add(new StrokeProcessor.Tag(parts[1], value));
}
}
}
}
finally
{
// Closing in finally releases the exporter's stream even when a parse throws.
readers[index].Close();
}
}
}
return groups;
}
/// <summary>
/// Writes a Text root with one Eleman per group, holding the anchor, the tags and a CokluSinir of
/// Nokta points per path. Holes are not written. Numbers use Cultures.Numbers, the same format
/// ParseFile parses with.
/// </summary>
public static void SaveStrokes(System.Collections.Generic.List<StrokeProcessor.StrokeGroup> groups, string path)
{
System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(path);
writer.WriteStartDocument();
writer.WriteStartElement("Text");
foreach (var group in groups)
{
writer.WriteStartElement("Eleman");
if (group.Anchor.HasValue)
{
Vector2 anchor = group.Anchor.Value;
string x = anchor.X.ToString(Cultures.Numbers);
string separator = ResourceStringLoader.LookupString(1372535064);
writer.WriteAttributeString("XY", x + separator + anchor.Y.ToString(Cultures.Numbers));
}
foreach (var tag in group.GetTags())
{
writer.WriteStartElement("Bilgi");
writer.WriteAttributeString("Anahtar", tag.Key);
writer.WriteAttributeString("Deger", tag.Value);
writer.WriteEndElement();
}
foreach (var ring in group.GetPaths())
{
writer.WriteStartElement("CokluSinir");
foreach (var point in ring)
{
writer.WriteStartElement("Nokta");
writer.WriteAttributeString("X", point.X.ToString(Cultures.Numbers));
writer.WriteAttributeString("Y", point.Y.ToString(Cultures.Numbers));
writer.WriteEndElement();
}
writer.WriteEndElement();
}
writer.WriteEndElement();
}
writer.WriteEndElement();
writer.WriteEndDocument();
writer.Close();
}
/// <summary>
/// Mutable record for one drawing element. ParseFile puts open or too-short rings in holes, while
/// AttachInnerPaths puts reversed inner rings in paths.
/// </summary>
public sealed class StrokeGroup
{
private System.Collections.Generic.List<StrokeProcessor.Tag> tags = new System.Collections.Generic.List<StrokeProcessor.Tag>();
private System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> paths = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2>>();
/// <summary>
/// Set only from the coordinates of an Eleman line; null when that line has none.
/// </summary>
public System.Nullable<Vector2> Anchor;
private System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> holes = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2>>();
public System.Collections.Generic.List<StrokeProcessor.Tag> GetTags()
{
return tags;
}
public System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> GetPaths()
{
return paths;
}
public System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> GetHoles()
{
return holes;
}
}
}
