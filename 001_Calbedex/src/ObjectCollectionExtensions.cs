/*
 * Fills an export request's item and feature lists, either loaded from a source through
 * ShapeClipper or handed in by the caller, and turns page settings into drawing-style and
 * connection settings objects.
 */
using System.Collections.Generic;

internal static class ObjectCollectionExtensions
{
	public static void LoadItems(this ExportRequest request, string source, Dictionary<string, string[]> overrides)
	{
		// The previous lists are cleared in place before being replaced, so any other holder of
		// them sees them empty.
		request.Items?.Clear();
		request.Features?.Clear();
		request.Items = ShapeClipper.LoadShapes(source, out request.Features, overrides, false);
		request.Features.Reverse();
	}

	public static void SetItems(this ExportRequest request, List<LayoutElement> items, List<DrawingLoader.LayerInfo> features)
	{
		request.Items?.Clear();
		request.Features?.Clear();
		request.Items = items;
		request.Features = features;
		// Reverse works in place, so the caller's own features list ends up reversed too.
		request.Features.Reverse();
	}

	internal static ViewSettings2 ToDrawingStyle(this PageSettings settings)
	{
		ViewSettings2 result = new ViewSettings2();
		result.SetOverrideColor(settings.GetHandler());
		result.SetEnabled(settings.IsHandlerDirty);
		// The text scale is always 1.16 whatever the page settings hold.
		result.SetTextScale(1.16);
		result.SetOverrides(settings.GetTags());
		return result;
	}

	internal static ConnectionSettings ToTextStyle(this PageSettings settings)
	{
		ConnectionSettings result = new ConnectionSettings();
		result.userName = settings.GetTitle();
		result.token = settings.GetSubtitle();
		result.useCache = settings.GetEnabled();
		return result;
	}
}
