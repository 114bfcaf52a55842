/*
 * Turns an upload's models into an exported page archive. CreatePrintJob checks its input, and
 * CalculateBoundingBox then derives a projection: content bounds, page bounds from a region, a
 * paper size or a detected A-series size, and a user unit. A scale is chosen next, and a
 * PageExporter is given one page whose viewport spans the page bounds. UploadSettings carries the
 * shared state, written in the order Options, Scale, Location, and each later step reads the
 * earlier ones. A shape is drawn only when its column maps to a block whose filter returned false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class PrintLayout
{
    public static List<string> CreatePrintJob(ViewerSettings settings, UploadSettings upload, string outputPath, bool compress)
    {
        // A null or empty model list is rejected before the file system is touched.
        if (upload.Models == null || upload.Models.Count < 1)
        {
            throw new ExportException(StringTable.kjf(1874135690));
        }

        // The output's parent directory must already exist, because nothing here creates it.
        if (!Directory.Exists(Path.GetDirectoryName(outputPath)))
        {
            throw new ExportException(StringTable.kjf(1874135627));
        }

        // Options must be set first. The automatic scale reads its bounds and user unit, and
        // CalculateBoundingBox may switch the settings to paper projection, which that scale then
        // follows.
        upload.Options = CalculateBoundingBox(settings, upload);
        // A scale of at least double.Epsilon is taken as an explicit scale; anything smaller
        // falls back to the automatic scale.
        upload.Scale = settings.GetScale() >= double.Epsilon ? settings.GetScale() : CalculateAutomaticScale(upload.Options, settings);

        ConnectionOptions connectionOptions = DataExtensions.ToSummary(settings);
        connectionOptions.name = outputPath;
        CalculationSettings calculationSettings = DataExtensions.ToOptions(settings);
        // The page is measured in the projection's user unit, so the exporter must get it before
        // any page is started.
        calculationSettings.SetUserUnit(upload.Options.GetUserUnit());

        PageExporter exporter = new PageExporter(calculationSettings, connectionOptions);
        // Fonts for every model are registered before the page begins and before any shape is
        // drawn.
        exporter.RegisterFonts(upload.Models);

        ViewportState viewport = new ViewportState();
        // The viewport is translated to the page bounds' left/top corner and spans from there to
        // right/bottom.
        viewport.Transform = Matrix2D.CreateTranslation(upload.Options.GetPageBounds().left, upload.Options.GetPageBounds().top);
        viewport.MinCorner = new Vector2(upload.Options.GetPageBounds().left, upload.Options.GetPageBounds().top);
        viewport.MaxCorner = new Vector2(upload.Options.GetPageBounds().right, upload.Options.GetPageBounds().bottom);
        viewport.Revision = 0;
        exporter.BeginPage(viewport);

        try
        {
            // This must run first. Besides editing glyph text, it writes upload.Location, the
            // transform every shape is drawn with, and it reads upload.Scale, which is set above.
            RemoveTrailingZeroFromTextNote(settings, upload);
            Dictionary<int, bool> fontChecks = CheckFonts(settings, upload);
            UseSafeMethodThenOptimized(exporter, upload, fontChecks, settings.EnforceMinWidth);
        }
        catch (AggregateException)
        {
            // Only an AggregateException deletes the partly written output. A failure of the
            // delete is swallowed, so the original exception is rethrown with its stack; other
            // exceptions leave the file in place.
            try
            {
                File.Delete(outputPath);
            }
            catch { }
            throw;
        }
        // The compress flag goes straight to the exporter, which builds the returned list.
        return exporter.CreateArchive(compress);
    }

    private static void RemoveTrailingZeroFromTextNote(ViewerSettings settings, UploadSettings upload)
    {
        // This repeats CreatePrintJob's check, so it never returns early from there. An early
        // return would leave upload.Location unset.
        if (upload.Models == null || upload.Models.Count < 1)
        {
            return;
        }

        foreach (Glyph glyph in upload.Models.OfType<Glyph>())
        {
            // Two string-table substrings are removed from the text of every Glyph among the
            // models; other shape types are untouched.
            glyph.Text = glyph.Text.Replace(StringTable.kjf(1874135578), string.Empty).Replace(StringTable.kjf(1874120541), string.Empty);
        }

        upload.Location = CalculateFontTransform(upload.Scale, settings.GetAnchor(), upload.Options);
    }

    private static Dictionary<int, bool> CheckFonts(ViewerSettings settings, UploadSettings upload)
    {
        Dictionary<int, bool> fontChecks = new Dictionary<int, bool>();
        // The Where is evaluated lazily while the loop adds entries, so only the first block with
        // a given index is filtered. Example: blocks with indices 2, 5, 2 give two entries, and
        // the second index-2 block is never checked.
        foreach (DrawingIo.BlockRecord block in upload.ModelFormats.Where(e => !fontChecks.ContainsKey(e.Index)))
        {
            // The filter gets the block's content and hidden flag. A true result means shapes in
            // that column are not drawn.
            fontChecks.Add(block.Index, settings.GetFilter()(block.Content, block.IsHidden));
        }
        return fontChecks;
    }

    /// <summary>
    /// Draws everything once; only a FreeType "execution too long" error while the fallback font is registered gets one
    /// retry, after a flush.
    /// </summary>
    private static void UseSafeMethodThenOptimized(PageExporter exporter, UploadSettings upload, Dictionary<int, bool> fontChecks, bool enforceMinWidth)
    {
        try
        {
            DrawTextNotesWithOptimizedAlgorithm(exporter, upload.Models, fontChecks, upload.Location, upload.Scale, upload.ModelFormats, enforceMinWidth);
        }
        catch (SharpFont.FreeTypeException ftException)
        {
            if (ftException.Error == SharpFont.Error.ExecutionTooLong && UiConstants.IsFallbackFontRegistered())
            {
                exporter.Flush();
                // The retry draws the whole shape list again, and if this second pass throws, the
                // exception is not caught here.
                DrawTextNotesWithOptimizedAlgorithm(exporter, upload.Models, fontChecks, upload.Location, upload.Scale, upload.ModelFormats, enforceMinWidth);
            }
            else
            {
                throw;
            }
        }
    }

    private static void DrawTextNotesWithOptimizedAlgorithm(PageExporter exporter, List<ShapeBase> shapes, Dictionary<int, bool> fontChecks, Matrix2D transform, double scale, List<DrawingIo.BlockRecord> blocks, bool enforceMinWidth)
    {
        foreach (ShapeBase shape in shapes)
        {
            // A shape whose Column matches no block index is skipped. Example: a shape with Column
            // -1 is drawn only if some block has index -1.
            if (!fontChecks.TryGetValue(shape.Column, out bool isFiltered))
            {
                continue;
            }
            if (!isFiltered)
            {
                // Every shape gets the same location transform, scale and block list.
                exporter.RenderElement(shape, transform, scale, blocks, null, enforceMinWidth);
            }
        }
    }

    private static Matrix2D CalculateFontTransform(double scale, PivotMode pivot, ProjectionSettings projection)
    {
        var fontTransform = new Matrix2D();
        var translationToFont = new Matrix2D();
        // point is the zero vector, so each offset below reduces to its bounds term.
        var point = Vector2.Zero();
        var shapeTransform = GeometryHelpers.CreateEmptyShape();

        double offsetX, offsetY;
        switch (pivot)
        {
            case PivotMode.Origin:
                // Origin moves the scaled content minimum to 0. Example: with Min.X 2 and scale
                // 10, offsetX is -20.
                offsetX = point.X - projection.GetContentBounds().Min.X * scale;
                offsetY = point.Y - projection.GetContentBounds().Min.Y * scale;
                break;
            case PivotMode.OriginNoTranslate:
                // OriginNoTranslate scales the content without moving it.
                offsetX = 0d;
                offsetY = 0d;
                break;
            case PivotMode.Center:
            // CenterIfNeeded centres only when fitting has set the fitted flag; without it the
            // case below uses the stored offset.
            case PivotMode.CenterIfNeeded when projection.IsFitted():
                // Example: with content bounds Min.X 1 and Max.X 3 at scale 10, userWidth is 40; on a
                // 100-wide page offsetX is 30.
                var userWidth = (projection.GetContentBounds().Max.X + projection.GetContentBounds().Min.X) * scale;
                var diffWidth = projection.GetPageBounds().Width() - userWidth;
                offsetX = point.X + diffWidth / 2d;

                var userHeight = (projection.GetContentBounds().Max.Y + projection.GetContentBounds().Min.Y) * scale;
                var diffHeight = projection.GetPageBounds().Height() - userHeight;
                offsetY = point.Y + diffHeight / 2d;
                break;
            case PivotMode.CenterIfNeeded:
                // This subtracts the offset that ApplyPaperSizeResolution stores from the region
                // size.
                offsetX = point.X - projection.GetOffset().X;
                offsetY = point.Y - projection.GetOffset().Y;
                break;
            default:
                // Any other pivot value raises ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException(string.Format(StringTable.kjf(1874135570), pivot));
        }

        // Scale is used on both axes with the computed offsets, and the result is composed through
        // the empty shape transform and two fresh matrices into the returned transform.
        var translationToOrigin = new Matrix2D(scale, 0d, 0d, scale, offsetX, offsetY);
        shapeTransform.MultiplyBy(translationToOrigin);
        translationToFont.MultiplyOnto(shapeTransform);
        fontTransform.MultiplyBy(translationToFont);
        return fontTransform;
    }

    /// <summary>
    /// Gives points per model unit, divided by the user unit the page is measured in, so the page keeps the same
    /// density.
    /// </summary>
    private static double CalculateAutomaticScale(ProjectionSettings projection, ViewerSettings settings)
    {
        // With hasChanged set, fitting is bypassed and the stored scale is returned without being
        // divided by the user unit.
        if (settings.hasChanged)
        {
            // A changed setting must carry a non-zero scale, which is then used as the scale as
            // it is.
            if (Math.Abs(settings.GetScale()) < double.Epsilon)
            {
                throw new ExportException(StringTable.kjf(1874135602));
            }
            return settings.GetScale();
        }

        // Null content bounds, or bounds without a size, cannot be fitted and raise an
        // ExportException.
        if (projection.GetContentBounds()?.Size() == null)
        {
            throw new ExportException(StringTable.kjf(1874135540));
        }

        double usableWidth, usableHeight;
        // In paper mode the page's size is the space to fill. Otherwise the content's own size in
        // points is used, so each ratio equals MetresToPoints of one unit. Example: content 2 wide
        // gives usableWidth MetresToPoints(2) and widthScale MetresToPoints(1).
        if (settings.GetProjection() == ViewMode.Paper)
        {
            usableWidth = projection.GetPageBounds().Width();
            usableHeight = projection.GetPageBounds().Height();
        }
        else
        {
            usableWidth = MathUtilities.MetresToPoints(projection.GetContentBounds().Size().X);
            usableHeight = MathUtilities.MetresToPoints(projection.GetContentBounds().Size().Y);
        }

        var widthScale = usableWidth / projection.GetContentBounds().Size().X;
        var heightScale = usableHeight / projection.GetContentBounds().Size().Y;

        // Letterbox takes the smaller ratio so all content fits on both axes, and Fill takes the
        // larger. Fixed ignores the ratios: a fixed scale of 100 gives MillimetresToPoints(1) /
        // 100.
        double scale = settings.GetMode() switch
        {
            ImageFitMode.Letterbox => Math.Min(widthScale, heightScale),
            ImageFitMode.Fill => Math.Max(widthScale, heightScale),
            ImageFitMode.Fixed => 1d / settings.GetFixedScale() * MathUtilities.MillimetresToPoints(1f),
            _ => throw new ArgumentOutOfRangeException(string.Format(StringTable.kjf(1874135424), settings.GetMode())),
        };

        // Example: a raw scale of 6 with user unit 3 becomes 2.
        scale /= projection.GetUserUnit();
        return scale;
    }

    private static ProjectionSettings CalculateBoundingBox(ViewerSettings settings, UploadSettings upload)
    {
        ProjectionSettings projection = new ProjectionSettings();
        projection.SetContentBounds(DrawingIo.FlattenEntities(upload.Models, false, false, new PacketDecoder()));

        // Region and paper-size settings only take effect when hasRegionChanged is set.
        if (settings.hasRegionChanged)
        {
            projection = ApplyViewSettings(settings, projection);
        }

        if (projection.GetPageBounds() == null)
        {
            // The sheet comes from the set paper size, or otherwise from the enum's default value,
            // which GetPaperMargins maps to A4 unless it is one of A0 to A10. A sheet at least as
            // wide as high, square included, is then transposed.
            projection.SetPageBounds(GetPaperMargins(projection.GetPaperSize().GetValueOrDefault()));
            if (projection.GetPageBounds().Width() >= projection.GetPageBounds().Height())
            {
                projection.SetPageBounds(projection.GetPageBounds().Transposed());
            }
        }

        double width = MathUtilities.ThousandthsToMillimetres(projection.GetPageBounds().Width() * projection.GetUserUnit());
        double height = MathUtilities.ThousandthsToMillimetres(projection.GetPageBounds().Height() * projection.GetUserUnit());
        // A page whose converted width times height is under 0.01 skips paper detection.
        if (width * height < 0.01)
        {
            return projection;
        }

        if (!projection.GetPaperSize().HasValue)
        {
            // Detection runs only when no paper size was set, and a fitting A-series size returns
            // at once.
            projection.SetPaperSize(DetectPaperSize(width * 1000d, height * 1000d));
            if (projection.GetPaperSize().GetValueOrDefault() != DisplayMode.Oversize)
            {
                return projection;
            }
            // Oversize content falls back to A4 and switches the settings to paper projection, so
            // CalculateAutomaticScale then fills the page bounds. The page bounds themselves are
            // kept as computed above.
            projection.SetPaperSize(DisplayMode.A4);
            settings.SetProjection(ViewMode.Paper);
        }

        return projection;
    }

    private static ProjectionSettings ApplyViewSettings(ViewerSettings settings, ProjectionSettings projection)
    {
        if (settings.GetRegion() != null)
        {
            // A region takes precedence over a paper size. Its bounds are applied before the
            // resolution step, which reads the page bounds they set, and both results are
            // reassigned because fitting returns a clone.
            projection = ApplyRegionBounds(settings, projection);
            projection = ApplyPaperSizeResolution(settings, projection);
        }
        else if (settings.GetPaperSize().HasValue)
        {
            // An explicit paper size without a region is only valid in paper mode.
            projection.SetPaperSize(settings.GetPaperSize());
            if (settings.GetProjection() != ViewMode.Paper)
            {
                throw new ExportException(StringTable.kjf(1874135390));
            }
        }

        return projection;
    }

    /// <summary>
    /// Raises the user unit so that no side of the page exceeds 14400 user units.
    /// </summary>
    private static ProjectionSettings ApplyPaperSizeResolution(ViewerSettings settings, ProjectionSettings projection)
    {
        float width = projection.GetPageBounds().Width();
        float height = projection.GetPageBounds().Height();
        // The user unit always restarts from the settings' value.
        projection.SetUserUnit(settings.GetUserUnit());

        float longSide = Math.Max(width, height);
        // Only the longer side decides. The multiplier is rounded up to a whole number, so the
        // side ends at or under 14400.
        if (longSide / projection.GetUserUnit() > 14400f)
        {
            // Example: with user unit 1, a 30000-point long side gives 1 × ceil(30000/14400) = 3
            // as user unit.
            projection.SetUserUnit(projection.GetUserUnit() * (int)Math.Ceiling(longSide / 14400f));
        }

        // Page bounds are divided by the final user unit. The viewport in CreatePrintJob and the
        // centring in CalculateFontTransform use these values.
        projection.SetPageBounds(new PaperSize(projection.GetPageBounds().left / projection.GetUserUnit(), projection.GetPageBounds().top / projection.GetUserUnit(), projection.GetPageBounds().right / projection.GetUserUnit(), projection.GetPageBounds().bottom / projection.GetUserUnit()));
        // The offset is the region size in points divided by the user unit. CalculateFontTransform
        // subtracts it for CenterIfNeeded when nothing was fitted.
        projection.SetOffset(new Vector2(MathUtilities.MetresToPoints(settings.GetRegion().Size().X / projection.GetUserUnit()), MathUtilities.MetresToPoints(settings.GetRegion().Size().Y / projection.GetUserUnit())));
        return projection;
    }

    private static ProjectionSettings ApplyRegionBounds(ViewerSettings settings, ProjectionSettings projection)
    {
        // Fit mode sizes the page to the region or the content and keeps the flattened content
        // bounds.
        if (settings.GetProjection() == ViewMode.Fit)
        {
            return FitRegionToContent(projection, settings);
        }

        // Other modes use the region, converted to points, as the page and replace the content
        // bounds with the region. Later scale fitting therefore measures the region, not the
        // models.
        projection.SetPageBounds(new PaperSize((float)MathUtilities.MetresToPoints(settings.GetRegion().Min.X), (float)MathUtilities.MetresToPoints(settings.GetRegion().Min.Y), (float)MathUtilities.MetresToPoints(settings.GetRegion().Max.X), (float)MathUtilities.MetresToPoints(settings.GetRegion().Max.Y)));

        BoundingBox filter = new BoundingBox();
        filter.Min = new Vector2 { X = settings.GetRegion().Min.X, Y = settings.GetRegion().Min.Y };
        filter.Max = new Vector2 { X = settings.GetRegion().Max.X, Y = settings.GetRegion().Max.Y };
        projection.SetContentBounds(filter);
        return projection;
    }

    private static ProjectionSettings FitRegionToContent(ProjectionSettings projection, ViewerSettings settings)
    {
        // The caller's projection is left unchanged, and the returned copy is what gets used.
        ProjectionSettings fitted = (ProjectionSettings)projection.Clone();

        double minX, maxX;
        // On each axis the region is kept if it covers the content; otherwise the content range is
        // used and fitting is flagged.
        if (settings.GetRegion().Size().X >= projection.GetContentBounds().Size().X)
        {
            minX = settings.GetRegion().Min.X;
            maxX = settings.GetRegion().Max.X;
        }
        else
        {
            minX = projection.GetContentBounds().Min.X;
            maxX = projection.GetContentBounds().Max.X;
            fitted.SetFitted(true);
        }

        double minY, maxY;
        if (settings.GetRegion().Size().Y >= projection.GetContentBounds().Size().Y)
        {
            minY = settings.GetRegion().Min.Y;
            maxY = settings.GetRegion().Max.Y;
        }
        else
        {
            minY = projection.GetContentBounds().Min.Y;
            maxY = projection.GetContentBounds().Max.Y;
            fitted.SetFitted(true);
        }

        fitted.SetPageBounds(new PaperSize((float)MathUtilities.MetresToPoints(minX), (float)MathUtilities.MetresToPoints(minY), (float)MathUtilities.MetresToPoints(maxX), (float)MathUtilities.MetresToPoints(maxY)));
        return fitted;
    }

    private static DisplayMode DetectPaperSize(double width, double height)
    {
        // Sides are swapped so that width is the shorter one, which makes the result independent
        // of orientation.
        if (width > height)
        {
            double shortSide = height;
            height = width;
            width = shortSide;
        }

        // Checks run from the smallest sheet up, and each limit sits just above an A-series size
        // in millimetres. Example: 210 × 297 passes 211 × 298 and gives A4, while 200 × 300 fails
        // A4 on height and gives A3.
        if (width < 27d && height < 38d)
        {
            return DisplayMode.A10;
        }
        if (width < 38d && height < 53d)
        {
            return DisplayMode.A9;
        }
        if (width < 53d && height < 75d)
        {
            return DisplayMode.A8;
        }
        if (width < 75d && height < 106d)
        {
            return DisplayMode.A7;
        }
        if (width < 106d && height < 149d)
        {
            return DisplayMode.A6;
        }
        if (width < 149d && height < 211d)
        {
            return DisplayMode.A5;
        }
        if (width < 211d && height < 298d)
        {
            return DisplayMode.A4;
        }
        if (width < 298d && height < 421d)
        {
            return DisplayMode.A3;
        }
        if (width < 421d && height < 595d)
        {
            return DisplayMode.A2;
        }
        if (width < 595d && height < 842d)
        {
            return DisplayMode.A1;
        }
        if (width < 842d && height < 1190d)
        {
            return DisplayMode.A0;
        }
        // A short side of 842 or more, or a long side of 1190 or more, gives Oversize.
        return DisplayMode.Oversize;
    }

    public static PaperSize GetPaperMargins(DisplayMode mode)
    {
        // Any value other than A0 to A10, Oversize included, maps to the A4 sheet.
        return mode switch
        {
            DisplayMode.A0 => PaperSize.A0,
            DisplayMode.A1 => PaperSize.A1,
            DisplayMode.A2 => PaperSize.A2,
            DisplayMode.A3 => PaperSize.A3,
            DisplayMode.A4 => PaperSize.A4,
            DisplayMode.A5 => PaperSize.A5,
            DisplayMode.A6 => PaperSize.A6,
            DisplayMode.A7 => PaperSize.A7,
            DisplayMode.A8 => PaperSize.A8,
            DisplayMode.A9 => PaperSize.A9,
            DisplayMode.A10 => PaperSize.A10,
            _ => PaperSize.A4,
        };
    }
}
