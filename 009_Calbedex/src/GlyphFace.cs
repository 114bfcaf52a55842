using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed class GlyphFace : IStreamReader, IDisposable
{
    private GlyphTypeface _glyphTypeface;

    private FontPackageLoader _packageLoader;

    internal GlyphFace(GlyphTypeface glyphTf)
    {
        this._glyphTypeface = glyphTf;
    }

    internal GlyphFace(Uri fontUri, DecodeOptions faceIndex)
    {
        this._glyphTypeface = new GlyphTypeface(fontUri, (StyleSimulations)faceIndex);
    }

    internal GlyphFace(byte[] fileContents, DecodeOptions faceIndex)
    {
        // The font bytes are copied into a temporary in-memory package so GlyphTypeface can load
        // them through a pack URI. The part and the package stay available until this face is
        // disposed, which deletes the part and unregisters and closes the package.
        this._packageLoader = new FontPackageLoader();
        using (var memoryStream = new MemoryStream(fileContents))
        {
            var fontUri = this._packageLoader.AddPart(memoryStream);
            this._glyphTypeface = new GlyphTypeface(fontUri, (StyleSimulations)faceIndex);
        }
    }

    internal bool IsAvailable()
    {
        return true;
    }

    public void Dispose()
    {
        var fontStream = this._glyphTypeface.GetFontStream();
        fontStream?.Dispose();
        if (this._packageLoader != null)
        {
            this._packageLoader.RemovePart(this._glyphTypeface.FontUri);
            this._packageLoader.Dispose();
            this._packageLoader = null;
        }
    }

    public void Reset()
    {
    }

    protected double AdjustX(double glyphLeftOffset, uint glyphIndex, BoundingBox glyphBoundingBox)
    {
        // Adds the glyph's left side bearing after shifting the outline so its box starts at zero,
        // which places the black box where the font metrics put it.
        return glyphLeftOffset - glyphBoundingBox.Min.X + this._glyphTypeface.LeftSideBearings[(ushort)glyphIndex];
    }

    protected double AdjustY(double glyphBottomOffset, uint glyphIndex, BoundingBox glyphBoundingBox)
    {
        // Flips Y within the outline box, because outline coordinates grow downward, and then
        // lifts the glyph by its baseline-to-bottom distance so descenders fall below the
        // baseline.
        return glyphBoundingBox.Size().Y - (glyphBottomOffset - glyphBoundingBox.Min.Y) - this._glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)glyphIndex];
    }

    public double ReadDouble()
    {
        return this._glyphTypeface.Height;
    }

    public uint LookupCharIndex(char character)
    {
        // A character with no mapping leaves glyphIndex at its default, so the result is 0 and not
        // an error.
        this._glyphTypeface.CharacterToGlyphMap.TryGetValue(character, out ushort glyphIndex);
        return glyphIndex;
    }

    public double ReadDoubleAt(uint glyphIndex)
    {
        return this._glyphTypeface.AdvanceWidths[(ushort)glyphIndex];
    }

    public char GetCharacter(uint glyphIndex)
    {
        // This does a linear scan of the whole character map and returns the first character that
        // maps to the glyph. If none matches, the default key 0 gives the character '\0'.
        return (char)(from cToGlyph in (IEnumerable<KeyValuePair<int, ushort>>)this._glyphTypeface.CharacterToGlyphMap
                        where cToGlyph.Value == glyphIndex
                        select cToGlyph).FirstOrDefault<KeyValuePair<int, ushort>>().Key;
    }

    public double ComputeRangeValue(uint glyphIndex, uint glyphIndex2)
    {
        return 0.0;
    }

    public double ReadScaledAt(uint glyphIndex)
    {
        return this._glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)glyphIndex];
    }

    public BoundingBox ReadRecordAt(uint glyphIndex)
    {
        return this.GetGlyphMetrics((ushort)glyphIndex);
    }

    protected BoundingBox GetGlyphMetrics(ushort glyphIndex)
    {
        var result = new BoundingBox();
        // Bottom is negative for descenders. For example, a baseline-to-bottom distance of 0.2
        // gives a bottom of -0.2.
        double bottom = -this._glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[glyphIndex];
        // Top is bottom plus the advance height minus the top and bottom bearings, which is the
        // height of the black box.
        double top = bottom + this._glyphTypeface.AdvanceHeights[glyphIndex] - this._glyphTypeface.BottomSideBearings[glyphIndex] - this._glyphTypeface.TopSideBearings[glyphIndex];
        var minPoint = new Vector2(this._glyphTypeface.LeftSideBearings[glyphIndex], bottom);
        var maxPoint = new Vector2(this._glyphTypeface.AdvanceWidths[glyphIndex] - this._glyphTypeface.RightSideBearings[glyphIndex], top);
        result.Expand(minPoint);
        result.Expand(maxPoint);
        return result;
    }

    public bool TryReadText(string text, out string textReduced)
    {
        textReduced = string.Empty;
        // Input that is empty or only whitespace counts as readable without checking the map. A
        // null text throws here.
        if (text.Trim() == string.Empty)
        {
            return true;
        }
        for (int i = 0; i < text.Length; i++)
        {
            char key = text[i];
            if (!this._glyphTypeface.CharacterToGlyphMap.TryGetValue(key, out _))
            {
                return false;
            }
        }
        return true;
    }

    public void FillIndices(uint glyphIndex, int[] glyphOffset)
    {
        if (this._glyphTypeface != null)
        {
            ICollection<string> familyNames;
            if (this._glyphTypeface.FamilyNames == null)
            {
                familyNames = null;
            }
            else
            {
                familyNames = this._glyphTypeface.FamilyNames.Values;
            }
            // This applies only to a bold face in one named family and only for glyph 49. The
            // array must hold at least 9 entries.
            if (familyNames != null && this._glyphTypeface.FamilyNames.Values.ToList().Contains(StringTable.kjf(1874166891)) && glyphIndex == 49u && this._glyphTypeface.Weight == FontWeights.Bold)
            {
                glyphOffset[8] = 10;
            }
        }
    }

    public List<List<Vector2>> ReadNestedRows(uint charIndex)
    {
        var source = new List<List<Vector2>>();
        // The outline is requested at size 10 and then divided by 10. This keeps the flattening
        // tolerance meaningful while the returned points stay in em units.
        const double em = 10;
        double tolerance = 0.003;
        var boundingBox = new BoundingBox();
        PathGeometry pathGeometry = this._glyphTypeface.GetGlyphOutline((ushort)charIndex, em, 0) as PathGeometry;
        // Flattening turns curves into polylines, so any other segment type means flattening
        // failed and an exception is thrown. A null from the cast, for a non-path geometry, throws
        // here as well.
        foreach (var current in pathGeometry.GetFlattenedPathGeometry(tolerance, ToleranceType.Relative).Figures)
        {
            var contour = new List<Vector2>();
            // The start point is not added to the bounding box. Only the segment points widen it.
            contour.Add(new Vector2(current.StartPoint.X / em, current.StartPoint.Y / em));
            foreach (var segment in current.Segments)
            {
                if (!(segment is PolyLineSegment polyLineSegment))
                {
                    throw new Exception(StringTable.kjf(1874166804));
                }
                foreach (var current3 in polyLineSegment.Points)
                {
                    var item2 = new Vector2(current3.X / em, current3.Y / em);
                    contour.Add(item2);
                    boundingBox.Expand(item2);
                }
            }
            source.Add(contour);
        }
        // Adjustment runs only after every contour is read, because it needs the bounding box of
        // the whole glyph.
        for (int i = 0; i < source.Count; i++)
        {
            for (int j = 0; j < source[i].Count; j++)
            {
                source[i][j] = new Vector2(
                    this.AdjustX(source[i][j].X, charIndex, boundingBox),
                    this.AdjustY(source[i][j].Y, charIndex, boundingBox));
            }
        }
        return source;
    }

    public CompareKind GetHeader()
    {
        return CompareKind.Contours;
    }

    public bool IsItalic()
    {
        return this._glyphTypeface.Style == FontStyles.Italic || this._glyphTypeface.Style == FontStyles.Oblique;
    }

    public bool IsEndOfStream()
    {
        // This reports true for any weight from Bold upward, including ExtraBold and Black.
        return this._glyphTypeface.Weight >= FontWeights.Bold;
    }

    public bool TryReadText(Glyph content, bool isGlyphIndexList, out string textReduced)
    {
        textReduced = string.Empty;
        if (content.UsesCodes)
        {
            for (int i = 0; i < content.Codes.Count; i++)
            {
                int iLocal = content.Codes[i];
                // Each code must be a glyph index that some character maps to. An unmapped code
                // finds only the default pair, whose value 0 equals only code 0.
                ushort value = (
                    from cToGlyph in (IEnumerable<KeyValuePair<int, ushort>>)this._glyphTypeface.CharacterToGlyphMap
                    where (int) cToGlyph.Value == iLocal
                    select cToGlyph).FirstOrDefault<KeyValuePair<int, ushort>>().Value;
                if (value != iLocal)
                {
                    return false;
                }
            }
        }
        else
        {
            // Each line is checked separately, and blank or whitespace-only lines are skipped.
            string[] array = content.Text.Split(new[] { '\n' }, StringSplitOptions.None);
            for (int j = 0; j < array.Length; j++)
            {
                string text = array[j];
                if (!(text.Trim() == string.Empty))
                {
                    for (int k = 0; k < text.Length; k++)
                    {
                        char key = text[k];
                        if (!this._glyphTypeface.CharacterToGlyphMap.TryGetValue(key, out _))
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    // A WPF glyph typeface has no CID map: a glyph stands under its own index.
    public uint NextOffset(uint glyphIndex) => glyphIndex;

    public Uri GetFontUri()
    {
        return this._glyphTypeface.FontUri;
    }

    public Stream OpenFontStream()
    {
        return this._glyphTypeface.GetFontStream();
    }

    private sealed class FontPackageLoader : IDisposable
    {
        private static int _packageCount;

        private readonly Uri _packageUri;

        private readonly Package _package;

        private int _partCount = 1;

        public Uri AddPart(Stream stream)
        {
            return this.AddPart(stream, StringTable.kjf(1874166872));
        }

        public Uri AddPart(Stream stream, string contentType)
        {
            string prefix = StringTable.kjf(1874166905);
            // Part numbers start at 2, because the counter starts at 1 and is incremented before
            // use, and they are unique only within this loader.
            int partNumber = this._partCount + 1;
            this._partCount = partNumber;
            Uri uri2 = new Uri(prefix + partNumber.ToString(), UriKind.Relative);
            using (Stream stream2 = _package.CreatePart(uri2, contentType).GetStream())
            {
                CopyStream(stream, stream2);
            }
            return PackUriHelper.Create(this._packageUri, uri2);
        }

        public void RemovePart(Uri partUri)
        {
            this._package.DeletePart(PackUriHelper.GetPartUri(partUri));
        }

        public void Dispose()
        {
            // The package is removed from the global store before it is closed, so its pack URI no
            // longer resolves.
            PackageStore.RemovePackage(this._packageUri);
            this._package.Close();
        }

        private static void CopyStream(Stream instream, Stream outStream)
        {
            var buffer = new byte[4096];
            int count;
            while ((count = instream.Read(buffer, 0, buffer.Length)) != 0)
            {
                outStream.Write(buffer, 0, count);
            }
        }
    }
}
