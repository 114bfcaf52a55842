/*
 * Exports a drawing's shapes to a file at a given path. ExportToFile checks that there are shapes
 * and that the target directory exists. CreateLayout then derives the page box, paper size and
 * user unit, and the zoom comes from the state's scale or from CalculateScale. A DocumentExporter
 * is loaded with the shapes and started on a page spanning the page box; labels are cleaned, a
 * placement transform is built from the anchor, and only shapes mapped as visible are written.
 * CreateLayout may switch the state's size mode to Paper, which CalculateScale reads, so layout
 * must come before scale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpFont;

internal static class FileExporter
{
    public static List<string> ExportToFile(LogTarget state, Drawing drawing, string path, bool forceExportAllViews)
    {
        if (drawing.Shapes == null || drawing.Shapes.Count < 1)
        {
            throw new ExportException("No view in the pass. Cannot export.");
        }

        // Path.GetDirectoryName returns an empty string for a bare file name such as "out.pdf",
        // and Directory.Exists is false for that, so a path without a folder is rejected here.
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            throw new ExportException("Specified path is not valid.");
        }

        // Must run first: CalculateScale reads drawing.Options, and CreateLayout may change the
        // state's size mode.
        drawing.Options = CreateLayout(state, drawing);
        // A state scale of at least double.Epsilon is used as is; zero or a negative value leaves
        // the choice to CalculateScale.
        drawing.Zoom = state.GetScale() >= double.Epsilon ? state.GetScale() : CalculateScale(drawing.Options, state);

        ExportOptions exportOptions = ViewMappingExtensions.ToViewInfo(state);
        exportOptions.OutputPath = path;
        RenderDocument document = ViewMappingExtensions.ToViewOptions(state);
        // Gives the document the same user unit that ApplyUserUnit may have divided the page box
        // coordinates by.
        document.SetUserUnit(drawing.Options.GetUserUnit());

        DocumentExporter exporter = new DocumentExporter(document, exportOptions);
        exporter.LoadElements(drawing.Shapes);

        Dragger dragger = new Dragger();
        // Translates the page origin to the page box's bottom-left corner, and the page spans from
        // that corner to the top-right one.
        dragger.SetHistory(AffineTransform.CreateTranslation(drawing.Options.GetPageBox().Left, drawing.Options.GetPageBox().Bottom));
        dragger.SetStartPoint(new Vector2((double)drawing.Options.GetPageBox().Left, (double)drawing.Options.GetPageBox().Bottom));
        dragger.SetEndPoint(new Vector2((double)drawing.Options.GetPageBox().Right, (double)drawing.Options.GetPageBox().Top));
        dragger.SetState(0);
        exporter.BeginPage(dragger);

        // Order matters: PrepareShapes sets drawing.Style, which WriteShapes then passes to every
        // element it writes.
        try
        {
            PrepareShapes(state, drawing);
            Dictionary<int, bool> visibility = BuildVisibilityMap(state, drawing);
            WriteShapes(exporter, drawing, visibility, state.RenderTextAsShapes);
        }
        catch (AggregateException)
        {
            // Only an AggregateException removes the partly written file. A failed delete is
            // ignored, and the original exception is rethrown with its stack.
            try
            {
                File.Delete(path);
            }
            catch
            {
            }
            throw;
        }
        return exporter.Export(forceExportAllViews);
    }

    private static void PrepareShapes(LogTarget state, Drawing drawing)
    {
        if (drawing.Shapes == null || drawing.Shapes.Count < 1)
        {
            return;
        }

        // Both resource strings are stripped from every path label's text before anything is
        // written.
        foreach (PathLabel label in drawing.Shapes.OfType<PathLabel>())
        {
            label.Text = label.Text.Replace(ResourceStringLoader.LookupString(1372520379), string.Empty).Replace(ResourceStringLoader.LookupString(1372535153), string.Empty);
        }
        drawing.Style = CreateTransform(drawing.Zoom, state.GetAnchor(), drawing.Options);
    }

    private static Dictionary<int, bool> BuildVisibilityMap(LogTarget state, Drawing drawing)
    {
        Dictionary<int, bool> seenIds = new Dictionary<int, bool>();
        // The Where filter runs lazily while the dictionary fills. The first marker for each index
        // therefore wins, and later duplicates are skipped instead of making Add throw.
        foreach (DrawingConverter.PageMarker marker in drawing.Annotations.Where(m => !seenIds.ContainsKey(m.Index)))
        {
            // The value comes from the state's visibility delegate, given the marker key and its
            // hidden flag; WriteShapeList treats true as skip.
            seenIds.Add(marker.Index, state.GetMarkerVisibility().Invoke(marker.Key, marker.IsHidden));
        }
        return seenIds;
    }

    private static void WriteShapes(DocumentExporter exporter, Drawing drawing, Dictionary<int, bool> visibility, bool renderTextAsShapes)
    {
        try
        {
            WriteShapeList(exporter, drawing.Shapes, visibility, drawing.Style, drawing.Zoom, drawing.Annotations, renderTextAsShapes);
        }
        catch (FreeTypeException ex)
        {
            // On a FreeType execution-too-long error with the default font registered, the exporter is flushed and
            // all shapes are written again once; a second failure is not caught.
            if (ex.Error == Error.ExecutionTooLong && AppConfig2.IsFallbackFontRegistered())
            {
                exporter.Flush();
                WriteShapeList(exporter, drawing.Shapes, visibility, drawing.Style, drawing.Zoom, drawing.Annotations, renderTextAsShapes);
                return;
            }
            throw;
        }
    }

    private static void WriteShapeList(DocumentExporter exporter, List<ElementBase> shapes, Dictionary<int, bool> visibility, AffineTransform transform, double zoom, List<DrawingConverter.PageMarker> annotations, bool renderTextAsShapes)
    {
        foreach (ElementBase element in shapes)
        {
            bool skip;
            // Only elements whose index maps to false are written; both a missing index and a true
            // value skip the element.
            if (!visibility.TryGetValue(element.index, out skip))
            {
                continue;
            }
            if (!skip)
            {
                exporter.WriteElement(element, transform, zoom, annotations, null, renderTextAsShapes);
            }
        }
    }

    private static AffineTransform CreateTransform(double zoom, ViewAnchor anchor, PageLayout layout)
    {
        AffineTransform combined = new AffineTransform();
        AffineTransform result = new AffineTransform();
        Vector2 origin = Vector2.Zero();
        AffineTransform baseTransform = GeometryUtils.CreateDefaultTransform();
        double offsetX, offsetY;
        switch (anchor)
        {
            // Example: content minimum (10, 5) at zoom 2 gives offsets (-20, -10), so the scaled
            // minimum lands on (0, 0).
            case ViewAnchor.Origin:
                offsetX = origin.X - layout.GetContentBounds().Min.X * zoom;
                offsetY = origin.Y - layout.GetContentBounds().Min.Y * zoom;
                break;
            case ViewAnchor.OriginNoTranslate:
                offsetX = 0d;
                offsetY = 0d;
                break;
            // This guarded label must stay above the plain CenterIfNeeded one. When the content
            // does not overflow, the stored layout offset is subtracted instead of centring.
            case ViewAnchor.CenterIfNeeded when !layout.GetContentOverflows():
                offsetX = origin.X - layout.GetOffset().X;
                offsetY = origin.Y - layout.GetOffset().Y;
                break;
            case ViewAnchor.CenterIfNeeded:
            case ViewAnchor.Center:
                {
                    // Max plus Min times zoom is twice the scaled centre, so half the leftover
                    // space puts the content centre at the page centre. Example: page width 600,
                    // content x from 100 to 300 and zoom 1 give contentWidth 400, spaceX 200 and
                    // offsetX 100, moving the centre 200 to 300.
                    double contentWidth = (layout.GetContentBounds().Max.X + layout.GetContentBounds().Min.X) * zoom;
                    double spaceX = layout.GetPageBox().GetWidth() - contentWidth;
                    offsetX = origin.X + spaceX / 2d;
                    double contentHeight = (layout.GetContentBounds().Max.Y + layout.GetContentBounds().Min.Y) * zoom;
                    double spaceY = layout.GetPageBox().GetHeight() - contentHeight;
                    offsetY = origin.Y + spaceY / 2d;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException(string.Format(ResourceStringLoader.LookupString(1372520355), anchor));
        }

        AffineTransform scaling = new AffineTransform(zoom, 0d, 0d, zoom, offsetX, offsetY);
        baseTransform.MultiplyInPlace(scaling);
        combined.MultiplyInPlaceReversed(baseTransform);
        result.MultiplyInPlace(combined);
        return result;
    }

    private static double CalculateScale(PageLayout layout, LogTarget state)
    {
        // A fixed scale is returned directly but may not be zero within double.Epsilon.
        if (state.HasFixedScale)
        {
            if (Math.Abs(state.GetScale()) < double.Epsilon)
            {
                throw new ExportException(ResourceStringLoader.LookupString(1372520323));
            }
            return state.GetScale();
        }

        // Missing bounds or a missing size stop the export with an exception before any division
        // by the content size.
        if (layout.GetContentBounds()?.GetSize() == null)
        {
            throw new ExportException(ResourceStringLoader.LookupString(1372520285));
        }

        double width, height;
        // Paper mode fits the content to the page box; any other mode targets the content's own
        // size in points.
        if (state.GetSizeMode() == PageSizeMode.Paper)
        {
            width = layout.GetPageBox().GetWidth();
            height = layout.GetPageBox().GetHeight();
        }
        else
        {
            width = MathHelper.ToPoints(layout.GetContentBounds().GetSize().X);
            height = MathHelper.ToPoints(layout.GetContentBounds().GetSize().Y);
        }

        double scaleX = width / layout.GetContentBounds().GetSize().X;
        double scaleY = height / layout.GetContentBounds().GetSize().Y;
        double scale;
        // Example: a target of 600 by 800 and content of 300 by 200 give scaleX 2 and scaleY 4.
        // Letterbox picks 2 so everything fits, and Fill picks 4 so the page is covered.
        switch (state.GetFitMode())
        {
            case ImageFitMode.Letterbox:
                scale = Math.Min(scaleX, scaleY);
                break;
            case ImageFitMode.Fill:
                scale = Math.Max(scaleX, scaleY);
                break;
            case ImageFitMode.Fixed:
                // Fixed ignores the target size: the scale is the points in one unit divided by
                // the state's fixed scale.
                scale = 1d / state.GetFixedScale() * MathHelper.ToPointsSingle(1f);
                break;
            default:
                throw new ArgumentOutOfRangeException(string.Format(ResourceStringLoader.LookupString(1372520209), state.GetFitMode()));
        }
        // Divided by the user unit because ApplyUserUnit divided the page box coordinates by it
        // too.
        scale /= layout.GetUserUnit();
        return scale;
    }

    private static PageLayout CreateLayout(LogTarget state, Drawing drawing)
    {
        PageLayout layout = new PageLayout();
        layout.SetContentBounds(DrawingConverter.BuildEntityBounds(drawing.Shapes, false, false, new FrameCodec()));
        if (state.HasCustomPage)
        {
            layout = ApplyCustomPage(state, layout);
        }

        // Without a page box, the frame comes from the paper size, and an unset size takes the
        // enum's default value; a frame at least as wide as it is tall is rotated.
        if (layout.GetPageBox() == null)
        {
            layout.SetPageBox(GetFrameForSize(layout.GetPaperSize().GetValueOrDefault()));
            if (layout.GetPageBox().GetWidth() >= layout.GetPageBox().GetHeight())
            {
                layout.SetPageBox(layout.GetPageBox().Rotate());
            }
        }

        double width = MathHelper.ToMeters(layout.GetPageBox().GetWidth() * layout.GetUserUnit());
        double height = MathHelper.ToMeters(layout.GetPageBox().GetHeight() * layout.GetUserUnit());
        // Pages under 0.01 square metres, such as 0.05 m by 0.1 m, keep whatever paper size they
        // already have.
        if (width * height < 0.01)
        {
            return layout;
        }

        if (!layout.GetPaperSize().HasValue)
        {
            // Sizes are passed in millimetres. A standard match is kept; a page beyond every
            // listed size falls back to A4 and forces Paper size mode on the state, which changes
            // how CalculateScale fits the content.
            layout.SetPaperSize(MatchPaperSize(width * 1000d, height * 1000d));
            if (layout.GetPaperSize() != PaperSize.Custom)
            {
                return layout;
            }
            layout.SetPaperSize(PaperSize.A4);
            state.SetSizeMode(PageSizeMode.Paper);
        }
        return layout;
    }

    private static PageLayout ApplyCustomPage(LogTarget state, PageLayout layout)
    {
        // A region takes precedence over a paper size; with neither, the layout is returned
        // unchanged.
        if (state.GetRegion() != null)
        {
            layout = FitToRegion(state, layout);
            layout = ApplyUserUnit(state, layout);
        }
        else if (state.GetPaperSize().HasValue)
        {
            layout.SetPaperSize(state.GetPaperSize());
            // A paper size is only accepted together with Paper size mode.
            if (state.GetSizeMode() != PageSizeMode.Paper)
            {
                throw new ExportException(ResourceStringLoader.LookupString(1372520183));
            }
        }
        return layout;
    }

    private static PageLayout ApplyUserUnit(LogTarget state, PageLayout layout)
    {
        // Read before the new user unit is set, so these sizes are in the page box's current
        // coordinates.
        float width = layout.GetPageBox().GetWidth();
        float height = layout.GetPageBox().GetHeight();
        layout.SetUserUnit(state.GetUserUnit());
        float largest = Math.Max(width, height);
        // Example: a largest side of 30000 with unit 1 gives 30000 / 14400 ≈ 2.08, rounded up to
        // 3. The unit becomes 3 and the side becomes 10000, under the limit.
        if (largest / layout.GetUserUnit() > 14400f)
        {
            layout.SetUserUnit(layout.GetUserUnit() * (int)Math.Ceiling((double)(largest / 14400f)));
        }
        layout.SetPageBox(new PageRectangle(layout.GetPageBox().Left / layout.GetUserUnit(), layout.GetPageBox().Bottom / layout.GetUserUnit(), layout.GetPageBox().Right / layout.GetUserUnit(), layout.GetPageBox().Top / layout.GetUserUnit()));
        // The region size divided by the user unit, converted to points; CreateTransform subtracts
        // it for CenterIfNeeded without overflow.
        layout.SetOffset(new Vector2(MathHelper.ToPoints(state.GetRegion().GetSize().X / layout.GetUserUnit()), MathHelper.ToPoints(state.GetRegion().GetSize().Y / layout.GetUserUnit())));
        return layout;
    }

    private static PageLayout FitToRegion(LogTarget state, PageLayout layout)
    {
        // Extents mode grows the page to cover both region and content; other modes use the region
        // exactly.
        if (state.GetSizeMode() == PageSizeMode.Extents)
        {
            return ExpandToRegion(layout, state);
        }

        BoundingBox2 region = state.GetRegion();
        layout.SetPageBox(new PageRectangle((float)MathHelper.ToPoints(region.Min.X), (float)MathHelper.ToPoints(region.Min.Y), (float)MathHelper.ToPoints(region.Max.X), (float)MathHelper.ToPoints(region.Max.Y)));
        // The content bounds are replaced by a copy of the region, so later scaling and placement
        // measure the region instead of the shapes.
        layout.SetContentBounds(new BoundingBox2
        {
            Min = new Vector2 { X = region.Min.X, Y = region.Min.Y },
            Max = new Vector2 { X = region.Max.X, Y = region.Max.Y }
        });
        return layout;
    }

    private static PageLayout ExpandToRegion(PageLayout layout, LogTarget state)
    {
        PageLayout result = (PageLayout)layout.Clone();
        double left, right;
        // Each axis is decided separately and by size only. If the region is at least as large as
        // the content, its edges are used; otherwise the content's edges are used and the overflow
        // flag read by CreateTransform is set. Example: region width 100 and content width 150
        // keep the content's Min.X and Max.X.
        if (state.GetRegion().GetSize().X >= layout.GetContentBounds().GetSize().X)
        {
            left = state.GetRegion().Min.X;
            right = state.GetRegion().Max.X;
        }
        else
        {
            left = layout.GetContentBounds().Min.X;
            right = layout.GetContentBounds().Max.X;
            result.SetContentOverflows(true);
        }

        double bottom, top;
        if (state.GetRegion().GetSize().Y >= layout.GetContentBounds().GetSize().Y)
        {
            bottom = state.GetRegion().Min.Y;
            top = state.GetRegion().Max.Y;
        }
        else
        {
            bottom = layout.GetContentBounds().Min.Y;
            top = layout.GetContentBounds().Max.Y;
            result.SetContentOverflows(true);
        }

        result.SetPageBox(new PageRectangle((float)MathHelper.ToPoints(left), (float)MathHelper.ToPoints(bottom), (float)MathHelper.ToPoints(right), (float)MathHelper.ToPoints(top)));
        return result;
    }

    private static PaperSize MatchPaperSize(double width, double height)
    {
        // Swapped so that width is the shorter side, which makes the match independent of
        // orientation.
        if (width > height)
        {
            double smaller = height;
            double larger = width;
            height = larger;
            width = smaller;
        }

        // Sizes are checked smallest first, and the first whose two limits both exceed the
        // dimensions wins. Example: 210 by 297 gives A4, since 210 < 211 and 297 < 298; 220 by 100
        // becomes 100 by 220, fails A6 and A5 on height, and also gives A4.
        if (width < 27d && height < 38d)
        {
            return PaperSize.A10;
        }
        if (width < 38d && height < 53d)
        {
            return PaperSize.A9;
        }
        if (width < 53d && height < 75d)
        {
            return PaperSize.A8;
        }
        if (width < 75d && height < 106d)
        {
            return PaperSize.A7;
        }
        if (width < 106d && height < 149d)
        {
            return PaperSize.A6;
        }
        if (width < 149d && height < 211d)
        {
            return PaperSize.A5;
        }
        if (width < 211d && height < 298d)
        {
            return PaperSize.A4;
        }
        if (width < 298d && height < 421d)
        {
            return PaperSize.A3;
        }
        if (width < 421d && height < 595d)
        {
            return PaperSize.A2;
        }
        if (width < 595d && height < 842d)
        {
            return PaperSize.A1;
        }
        if (width < 842d && height < 1190d)
        {
            return PaperSize.A0;
        }
        // Reached when the short side is at least 842 or the long side at least 1190.
        return PaperSize.Custom;
    }

    public static PageRectangle GetFrameForSize(PaperSize size)
    {
        switch (size)
        {
            case PaperSize.A0:
                return PageRectangle.A0;
            case PaperSize.A1:
                return PageRectangle.A1;
            case PaperSize.A2:
                return PageRectangle.A2;
            case PaperSize.A3:
                return PageRectangle.A3;
            case PaperSize.A4:
                return PageRectangle.A4;
            case PaperSize.A5:
                return PageRectangle.A5;
            case PaperSize.A6:
                return PageRectangle.A6;
            case PaperSize.A7:
                return PageRectangle.A7;
            case PaperSize.A8:
                return PageRectangle.A8;
            case PaperSize.A9:
                return PageRectangle.A9;
            case PaperSize.A10:
                return PageRectangle.A10;
            // Custom and any other unlisted value map to the A4 frame.
            default:
                return PageRectangle.A4;
        }
    }
}
