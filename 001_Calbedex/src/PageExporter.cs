/*
 * Exports a list of layout elements to a page file. The page viewport is built from the content
 * bounds and may be reshaped by the settings' document crop box, resolution divisor or a detected
 * paper size. The scale is then fixed, either the explicit one or one fitted to the paper. A
 * DrawingExporter is configured with styles and a page glyph, the settings' filter decides which
 * layers are excluded, and the remaining items are drawn and exported. The ExportRequest carries
 * the shared state, so Page and Scale must be set before PrepareItems derives Transform from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class PageExporter
{
    /// <summary>
    /// The request is changed in place: Page, Scale, Transform and the text of every TextLabel are
    /// overwritten, and CreatePage may switch the settings' source.
    /// </summary>
    public static List<String> SaveToFile(PageSettings settings, ExportRequest request, String fileToSaveTo, Boolean throwForEmptyModels)
    {
        if (request.Items == null || request.Items.Count < 1)
        {
            throw new ExportException(StringResolver.Resolve(539511687));
        }
        // Both checks run before anything is created, so an empty item list or a target folder
        // that does not exist fails with ExportException without touching the file system.
        if (!Directory.Exists(Path.GetDirectoryName(fileToSaveTo)))
        {
            throw new ExportException(StringResolver.Resolve(539511752));
        }

        request.Page = CreatePage(settings, request);
        // An explicit scale of at least Double.Epsilon wins. Zero or a negative value falls back
        // to ComputeScale, which fits the content to the paper unless IsRefreshNeeded is set.
        request.Scale = settings.GetScale() >= Double.Epsilon ? settings.GetScale() : ComputeScale(request.Page, settings);

        ConnectionSettings textStyle = ObjectCollectionExtensions.ToTextStyle(settings);
        textStyle.url = fileToSaveTo;
        ViewSettings2 drawingStyle = ObjectCollectionExtensions.ToDrawingStyle(settings);
        // The drawing user unit takes the page divisor, the same value ComputeScale divides by.
        drawingStyle.SetUserUnit(request.Page.GetSteps());

        DrawingExporter exporter = new DrawingExporter(drawingStyle, textStyle);
        exporter.RegisterFonts(request.Items);

        ShapeTransformer paperGlyph = new ShapeTransformer();
        // The page glyph uses the page rectangle's left-top corner as its translation and offset
        // and its right-bottom corner as its anchor.
        paperGlyph.SetPath(Bounds3.CreateTranslation(request.Page.GetOrigin().left, request.Page.GetOrigin().top));
        paperGlyph.SetOffset(new Point2D(request.Page.GetOrigin().left, request.Page.GetOrigin().top));
        paperGlyph.SetAnchor(new Point2D(request.Page.GetOrigin().right, request.Page.GetOrigin().bottom));
        paperGlyph.SetDepth(0);
        exporter.BeginGlyph(paperGlyph);

        try
        {
            // PrepareItems must follow the Page and Scale assignments because CreateTransform
            // reads both. The exclusion map must be built before drawing because items with no
            // entry in it are skipped.
            PrepareItems(settings, request);
            Dictionary<Int32, Boolean> layerExclusions = GetLayerExclusions(settings, request);
            DrawItems(exporter, request, layerExclusions, settings.IsLocked);
        }
        catch (AggregateException)
        {
            // Only an AggregateException removes the partly written file. A failed delete is
            // swallowed so that the original exception is rethrown unchanged; any other exception
            // leaves the file in place.
            try
            {
                File.Delete(fileToSaveTo);
            }
            catch
            {
            }
            throw;
        }

        return exporter.Export(throwForEmptyModels);
    }

    private static void PrepareItems(PageSettings settings, ExportRequest request)
    {
        if (request.Items == null || request.Items.Count < 1)
        {
            return;
        }

        // Every TextLabel has two resolved substrings removed from its text; other element types
        // are left untouched.
        foreach (TextLabel label in request.Items.OfType<TextLabel>())
        {
            String text = label.Text.Replace(StringResolver.Resolve(539511575), String.Empty).Replace(StringResolver.Resolve(539593483), String.Empty);

            label.Text = text;
        }

        request.Transform = CreateTransform(request.Scale, settings.GetOwner(), request.Page);
    }

    private static Dictionary<Int32, Boolean> GetLayerExclusions(PageSettings settings, ExportRequest request)
    {
        Dictionary<Int32, Boolean> results = new Dictionary<Int32, Boolean>();
        // Where is evaluated lazily while results fills. When several layers share an Index, only
        // the first is passed to the filter, and later duplicates are skipped instead of making
        // Add throw. A true result from the filter marks the layer as excluded.
        foreach (DrawingLoader.LayerInfo layer in request.Features.Where(l => !results.ContainsKey(l.Index)))
        {
            results.Add(layer.Index, settings.GetFilter().Invoke(layer.LayerName, layer.IsOff));
        }
        return results;
    }

    private static void DrawItems(DrawingExporter exporter, ExportRequest request, Dictionary<Int32, Boolean> layerExclusions, Boolean locked)
    {
        try
        {
            DrawItemList(exporter, request.Items, layerExclusions, request.Transform, request.Scale, request.Features, locked);
        }
        catch (SharpFont.FreeTypeException exception)
        {
            // Only an ExecutionTooLong error with the fallback font registered is retried. The queued commands
            // are flushed and the whole list is drawn once more; a second failure propagates.
            if (exception.Error != SharpFont.Error.ExecutionTooLong || !AppSettings.IsFallbackFontRegistered())
            {
                throw;
            }

            exporter.FlushCommands();
            DrawItemList(exporter, request.Items, layerExclusions, request.Transform, request.Scale, request.Features, locked);
        }
    }

    private static void DrawItemList(DrawingExporter exporter, List<LayoutElement> items, Dictionary<Int32, Boolean> layerExclusions, Bounds3 transform, Double scale, List<DrawingLoader.LayerInfo> layers, Boolean locked)
    {
        foreach (LayoutElement item in items)
        {
            Boolean excluded;
            // An item whose LastIndex has no entry in the map is skipped, as is one mapped to
            // true; only items mapped to false are drawn.
            if (!layerExclusions.TryGetValue(item.LastIndex, out excluded))
            {
                continue;
            }

            if (!excluded)
            {
                exporter.DrawElement(item, transform, scale, layers, null, locked);
            }
        }
    }

    /// <summary>
    /// Builds a placement with uniform scale plus an offset chosen by mode. Because origin is
    /// Point2D.Zero, its terms add nothing to the offsets.
    /// </summary>
    private static Bounds3 CreateTransform(Double scale, AnchorMode mode, Viewport2 page)
    {
        Bounds3 result = new Bounds3();
        Bounds3 wrapper = new Bounds3();
        Point2D origin = Point2D.Zero();
        Bounds3 transform = GeometryMath.CreateDefault();

        Double offsetX;
        Double offsetY;
        // CenterIfNeeded centres only when the page is enabled, which ClampCropBox sets when the
        // content overflows the document's crop box on an axis.
        Boolean centre = mode == AnchorMode.Center || (mode == AnchorMode.CenterIfNeeded && page.GetEnabled());
        if (centre)
        {
            Double contentWidth = (page.GetFilter().Max.X + page.GetFilter().Min.X) * scale;
            // Spare paper is split evenly on both sides: a page width of 595 with a content width
            // of 500 gives offsetX = 95 / 2 = 47.5.
            Double spareWidth = page.GetOrigin().Width - contentWidth;
            offsetX = origin.X + spareWidth / 2d;
            Double contentHeight = (page.GetFilter().Max.Y + page.GetFilter().Min.Y) * scale;
            Double spareHeight = page.GetOrigin().Height - contentHeight;
            offsetY = origin.Y + spareHeight / 2d;
        }
        else
        {
            switch (mode)
            {
                // Origin moves the content's minimum corner onto the page origin: a Min.X of 10 at
                // scale 2 gives offsetX = -20.
                case AnchorMode.Origin:
                    offsetX = origin.X - page.GetFilter().Min.X * scale;
                    offsetY = origin.Y - page.GetFilter().Min.Y * scale;
                    break;
                case AnchorMode.OriginNoTranslate:
                    offsetX = 0d;
                    offsetY = 0d;
                    break;
                // Without centring, CenterIfNeeded subtracts the page offset, which
                // ApplyResolution sets to the document size in points per step.
                case AnchorMode.CenterIfNeeded:
                    offsetX = origin.X - page.GetOffset().X;
                    offsetY = origin.Y - page.GetOffset().Y;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(String.Format(StringResolver.Resolve(539511567), mode));
            }
        }

        Bounds3 placement = new Bounds3(scale, 0d, 0d, scale, offsetX, offsetY);
        transform.MultiplyBy(placement);
        result.MultiplyOnto(transform);
        wrapper.MultiplyBy(result);
        return wrapper;
    }

    /// <summary>
    /// Returns points of paper per unit of content, divided by the page step count.
    /// </summary>
    private static Double ComputeScale(Viewport2 page, PageSettings settings)
    {
        // With IsRefreshNeeded set, the configured scale is used as it is, and a zero scale raises
        // ExportException instead of fitting.
        if (settings.IsRefreshNeeded)
        {
            if (Math.Abs(settings.GetScale()) < Double.Epsilon)
            {
                throw new ExportException(StringResolver.Resolve(539511663));
            }
            return settings.GetScale();
        }
        if (page.GetFilter() == null)
        {
            throw new ExportException(StringResolver.Resolve(539511473));
        }
        Double paperWidth;
        Double paperHeight;
        // TargetCropToPaper fits to the page rectangle, which is already in points. Other sources
        // convert the content size itself from metres to points.
        if (settings.GetSource() == DataSource.TargetCropToPaper)
        {
            paperWidth = page.GetOrigin().Width;
            paperHeight = page.GetOrigin().Height;
        }
        else
        {
            paperWidth = UnitConversion.MetresToPoints(page.GetFilter().Size().X);
            paperHeight = UnitConversion.MetresToPoints(page.GetFilter().Size().Y);
        }

        // Each factor is paper per unit of content on one axis. Example: paper 595 by 842 with
        // content 10 by 20 gives factors of 59.5 and 42.1.
        Double factorForWidth = paperWidth / page.GetFilter().Size().X;
        Double factorForHeight = paperHeight / page.GetFilter().Size().Y;

        Double scaleToUse;
        switch (settings.GetLayout())
        {
            default:
                throw new ArgumentOutOfRangeException(String.Format(StringResolver.Resolve(539511549), settings.GetLayout()));
            // Letterbox takes the smaller factor so the whole content fits (42.1 in the example).
            // Fill takes the larger factor (59.5) so the content covers the page and overflows on
            // the other axis.
            case ImageFitMode.Letterbox:
                scaleToUse = Math.Min(factorForWidth, factorForHeight);
                break;
            case ImageFitMode.Fill:
                scaleToUse = Math.Max(factorForWidth, factorForHeight);
                break;
            // Fixed ignores the content size: a GetDelay of 100 gives one hundredth of
            // MillimetresToPoints(1) per unit.
            case ImageFitMode.Fixed:
                scaleToUse = 1.0d / settings.GetDelay() * UnitConversion.MillimetresToPoints(1f);
                break;
        }
        // Dividing by the step count matches the rectangle that ApplyResolution divided by the
        // same value; with two steps, the example's 42.1 becomes 21.05.
        scaleToUse /= page.GetSteps();
        return scaleToUse;
    }

    /// <summary>
    /// Starts from the bounds of all items as the page filter. When IsDocumentDirty is set, the
    /// settings' crop box, resolution or paper mode is applied, and a paper size is then inferred
    /// if none is set.
    /// </summary>
    private static Viewport2 CreatePage(PageSettings settings, ExportRequest request)
    {
        Viewport2 tileSizeOutputSettings = new Viewport2();
        tileSizeOutputSettings.SetFilter(DrawingLoader.CollectEntities(request.Items, false, false, new BinaryMessageHandler()));

        Viewport2 referenceOutputSettings = tileSizeOutputSettings;

        if (settings.IsDocumentDirty)
        {
            referenceOutputSettings = PageExporter.ApplyPageSettings(settings, referenceOutputSettings);
        }

        // The rectangle's point size is multiplied back by the step count, which undoes the
        // division in ApplyResolution before converting to metres.
        Double paperWidth = UnitConversion.PointsToMetres(referenceOutputSettings.GetOrigin().Width * referenceOutputSettings.GetSteps());
        Double paperHeight = UnitConversion.PointsToMetres(referenceOutputSettings.GetOrigin().Height * referenceOutputSettings.GetSteps());
        // A page under 0.01 square metres skips paper-size handling; 0.1 by 0.1 metres is exactly
        // 0.01 and still proceeds.
        if (paperWidth * paperHeight < 0.01)
        {
            return referenceOutputSettings;
        }

        if (!referenceOutputSettings.GetMode().HasValue)
        {
            referenceOutputSettings.SetMode(new Nullable<DeadlineValue>(PageExporter.DetectPaperSize(paperWidth * 1000, paperHeight * 1000)));

            if (referenceOutputSettings.GetMode().GetValueOrDefault() != DeadlineValue.Custom)
            {
                return referenceOutputSettings;
            }

            // A page beyond the A0 limits detects as Custom. It is replaced by A4, and the source
            // switches to TargetCropToPaper so ComputeScale fits the content to the page
            // rectangle.
            referenceOutputSettings.SetMode(new Nullable<DeadlineValue>(DeadlineValue.A4));
            settings.SetSource(DataSource.TargetCropToPaper);
        }
        else if (referenceOutputSettings.GetOrigin() == null)
        {
            // Paper size is standard - set paper size
            referenceOutputSettings.SetOrigin(PageExporter.GetPaperRect(referenceOutputSettings.GetMode().GetValueOrDefault()));
            // The standard rectangle is transposed to landscape unless the measured width is
            // smaller than the height.
            if (!(paperWidth < paperHeight))
            {
                referenceOutputSettings.SetOrigin(referenceOutputSettings.GetOrigin().Transposed());
            }
        }

        return referenceOutputSettings;
    }

    /// <summary>
    /// Document bounds take precedence: the crop box is applied first, then the resolution divides
    /// the rectangle that step produced. Without document bounds, a deadline sets the paper mode;
    /// with neither, the page is returned unchanged.
    /// </summary>
    private static Viewport2 ApplyPageSettings(PageSettings settings, Viewport2 page)
    {
        if (settings.GetDocument() != null)
        {
            page = PageExporter.ApplyCropBox(settings, page);
            page = PageExporter.ApplyResolution(settings, page);
        }
        else if (settings.GetDeadline().HasValue)
        {
            page.SetMode(settings.GetDeadline());

            // A paper mode from the settings is accepted only with the TargetCropToPaper source;
            // any other source raises ExportException.
            if (settings.GetSource() != DataSource.TargetCropToPaper)
            {
                throw new ExportException(StringResolver.Resolve(539511515));
            }
        }
        return page;
    }

    /// <summary>
    /// The step count starts at GetRetryCount and is raised when the longest side per step exceeds
    /// 14400. The rectangle is then divided by the final count, and the offset becomes the document
    /// size in points per step.
    /// </summary>
    private static Viewport2 ApplyResolution(PageSettings settings, Viewport2 page)
    {
        Single paperHeight = page.GetOrigin().Height;
        Single paperWidth = page.GetOrigin().Width;
        page.SetSteps(settings.GetRetryCount());

        Single unitsPerIfcUnit = Math.Max(paperWidth, paperHeight);
        const Single readabilityValue = 14400f;
        // Example: a 30000 by 20000 rectangle with a retry count of 1 gives 30000 > 14400, so
        // there are 1 × ceil(2.08) = 3 steps and the rectangle becomes 10000 by about 6667. The
        // multiplier uses the undivided side, so a retry count of 2 gives 2 × 3 = 6 steps.
        if (unitsPerIfcUnit / page.GetSteps() > readabilityValue)
        {
            page.SetSteps(page.GetSteps() * (Int32)Math.Ceiling(unitsPerIfcUnit / readabilityValue));
        }
        page.SetOrigin(new PageRect((page.GetOrigin().left / page.GetSteps()), (page.GetOrigin().top / page.GetSteps()), (page.GetOrigin().right / page.GetSteps()), (page.GetOrigin().bottom / page.GetSteps())));
        page.SetOffset(new Point2D((UnitConversion.MetresToPoints(settings.GetDocument().Size().X / page.GetSteps())), (UnitConversion.MetresToPoints(settings.GetDocument().Size().Y / page.GetSteps()))));
        return page;
    }

    /// <summary>
    /// TargetCropBox clamps the crop box against the content. Every other source makes the document
    /// bounds both the page rectangle (in points) and the content filter (in metres), so later
    /// scaling and centring measure the document rather than the items.
    /// </summary>
    private static Viewport2 ApplyCropBox(PageSettings settings, Viewport2 page)
    {
        if (settings.GetSource() == DataSource.TargetCropBox)
        {
            return ClampCropBox(page, settings);
        }

        page.SetOrigin(new PageRect((Single)UnitConversion.MetresToPoints(settings.GetDocument().Min.X), (Single)UnitConversion.MetresToPoints(settings.GetDocument().Min.Y), (Single)UnitConversion.MetresToPoints(settings.GetDocument().Max.X), (Single)UnitConversion.MetresToPoints(settings.GetDocument().Max.Y)));
        Bounds contentBounds = new Bounds();
        contentBounds.Min = new Point2D { X = settings.GetDocument().Min.X, Y = settings.GetDocument().Min.Y };
        contentBounds.Max = new Point2D { X = settings.GetDocument().Max.X, Y = settings.GetDocument().Max.Y };
        page.SetFilter(contentBounds);
        return page;
    }

    /// <summary>
    /// Works on a clone, so the viewport passed in keeps its rectangle and flags. On each axis the
    /// document extent is used when it is at least as large as the content. Otherwise the content
    /// extent is kept and the clone is enabled; for example, a document 10 metres wide against
    /// content 12 metres wide keeps the content's X bounds.
    /// </summary>
    private static Viewport2 ClampCropBox(Viewport2 page, PageSettings settings)
    {
        Viewport2 outputPage = (Viewport2)page.Clone();

        Double cropBoxMinX;
        Double cropBoxMaxX;
        if (settings.GetDocument().Size().X >= page.GetFilter().Size().X)
        {
            cropBoxMinX = settings.GetDocument().Min.X;
            cropBoxMaxX = settings.GetDocument().Max.X;
        }
        else
        {
            cropBoxMinX = page.GetFilter().Min.X;
            cropBoxMaxX = page.GetFilter().Max.X;
            outputPage.SetEnabled(true);
        }

        Double cropBoxMinY;
        Double cropBoxMaxY;
        if (settings.GetDocument().Size().Y >= page.GetFilter().Size().Y)
        {
            cropBoxMinY = settings.GetDocument().Min.Y;
            cropBoxMaxY = settings.GetDocument().Max.Y;
        }
        else
        {
            cropBoxMinY = page.GetFilter().Min.Y;
            cropBoxMaxY = page.GetFilter().Max.Y;
            outputPage.SetEnabled(true);
        }

        outputPage.SetOrigin(new PageRect((Single)UnitConversion.MetresToPoints(cropBoxMinX), (Single)UnitConversion.MetresToPoints(cropBoxMinY), (Single)UnitConversion.MetresToPoints(cropBoxMaxX), (Single)UnitConversion.MetresToPoints(cropBoxMaxY)));

        return outputPage;
    }

    /// <summary>
    /// Maps a width and height in millimetres to the smallest A size whose limits both sides stay
    /// under. Each limit sits one millimetre above the matching ISO 216 size.
    /// </summary>
    private static DeadlineValue DetectPaperSize(Double a, Double b)
    {
        Double sheetWidth = a;
        Double sheetHeight = b;

        // Orientation is normalised so the shorter side is tested against the width limits: 300 by
        // 200 becomes 200 by 300, fails A4 on height (300 ≥ 298) and matches A3.
        if (sheetWidth > sheetHeight)
        {
            Double temp = sheetHeight;
            sheetHeight = sheetWidth;
            sheetWidth = temp;
        }

        if (sheetWidth < 27d && sheetHeight < 38d)
        {
            return DeadlineValue.A10;
        }

        if (sheetWidth < 38d && sheetHeight < 53d)
        {
            return DeadlineValue.A9;
        }

        if (sheetWidth < 53d && sheetHeight < 75d)
        {
            return DeadlineValue.A8;
        }

        if (sheetWidth < 75d && sheetHeight < 106d)
        {
            return DeadlineValue.A7;
        }

        if (sheetWidth < 106d && sheetHeight < 149d)
        {
            return DeadlineValue.A6;
        }

        if (sheetWidth < 149d && sheetHeight < 211d)
        {
            return DeadlineValue.A5;
        }

        if (sheetWidth < 211d && sheetHeight < 298d)
        {
            return DeadlineValue.A4;
        }

        if (sheetWidth < 298d && sheetHeight < 421d)
        {
            return DeadlineValue.A3;
        }

        if (sheetWidth < 421d && sheetHeight < 595d)
        {
            return DeadlineValue.A2;
        }

        if (sheetWidth < 595d && sheetHeight < 842d)
        {
            return DeadlineValue.A1;
        }

        if (sheetWidth < 842d && sheetHeight < 1190d)
        {
            return DeadlineValue.A0;
        }

        // Too large
        return DeadlineValue.Custom;
    }

    /// <summary>
    /// Gets the page rectangle for a standard paper size
    /// </summary>
    public static PageRect GetPaperRect(DeadlineValue a)
    {
        // Custom and any value not listed fall back to the A4 rectangle.
        switch (a)
        {
            default:
            case DeadlineValue.Custom:
                return PageRect.A4;
            case DeadlineValue.A0:
                return PageRect.A0;
            case DeadlineValue.A1:
                return PageRect.A1;
            case DeadlineValue.A2:
                return PageRect.A2;
            case DeadlineValue.A3:
                return PageRect.A3;
            case DeadlineValue.A4:
                return PageRect.A4;
            case DeadlineValue.A5:
                return PageRect.A5;
            case DeadlineValue.A6:
                return PageRect.A6;
            case DeadlineValue.A7:
                return PageRect.A7;
            case DeadlineValue.A8:
                return PageRect.A8;
            case DeadlineValue.A9:
                return PageRect.A9;
            case DeadlineValue.A10:
                return PageRect.A10;
        }
    }
}
