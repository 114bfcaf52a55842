using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Element = Autodesk.Revit.DB.Element;

public static class RevitDocumentHelpers
{
	private static List<ViewType> _allowed3dTypes;
	private static Units _projectUnit;
	private static readonly Units MetricUnit = new Units(Autodesk.Revit.DB.UnitSystem.Metric);
	private static char[] valueStartChars = "0123456789-+.".ToCharArray();
	/// <summary>
	/// This single MD5 instance is shared by every call to ComputeSaltedHash.
	/// </summary>
	private static readonly System.Security.Cryptography.MD5 MD5 = System.Security.Cryptography.MD5.Create();

	public static Autodesk.Revit.DB.Units GetProjectUnits() { return _projectUnit; }
	public static void SetProjectUnits(Autodesk.Revit.DB.Units value) { _projectUnit = value; }

	public static List<T> CollectViews<T, V>(Autodesk.Revit.DB.Document document, V type)
		where T : Autodesk.Revit.DB.View
	{
		List<T> stuff = new List<T>();
		// The collector runs inside ThreadHelper.Send. The list is read after Send returns.
		ThreadHelper.Send(new Action(() =>
		{
			var element = new FilteredElementCollector(document)
				   .OfClass(typeof(T));
			// type is compared with Equals, so V must box to a ViewType value for any view to
			// match.
			stuff = element.OfType<View>()
				.Where(view => view.ViewType.Equals(type))
				.Cast<T>()
				.ToList();
		}), null);

		return stuff;
	}

	public static List<View3D> GetNonTemplate3DViews(Document doc)
	{
		List<View3D> views = new List<View3D>();

		// Collects from the Views category, then keeps only non-template 3D, walkthrough and
		// rendering views.
		foreach (Element ViewInstance in new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Views))
		{
			if (ViewInstance is View3D view)
			{
				try
				{
					var viewType = view.ViewType;
					if (viewType == Autodesk.Revit.DB.ViewType.ThreeD || viewType == Autodesk.Revit.DB.ViewType.Walkthrough || viewType == Autodesk.Revit.DB.ViewType.Rendering)

					{
						if (view.IsTemplate) continue;
						views.Add(view);
					}
				}
				catch (Exception ex)
				{
					FileLogger.Error(StringTable.kjf(1874194599) + view.Name + StringTable.kjf(1874124105), ex);
					// Logs the view name and rethrows, so one bad view stops the whole collection.
					throw;
				}
			}
		}

		return views;
	}

	public static View GetActiveView(Document input) => input.ActiveView;

	/// <summary>
	/// The views a drawing can come from: the sheets, the other views, or both. Templates are no
	/// drawings.
	/// </summary>
	public static IEnumerable<View> GetAllDrawings(Document doc, bool includeSheets, bool includeViews)
	{
		return new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>()
			.Where(view => !view.IsTemplate && (view is ViewSheet ? includeSheets : includeViews));
	}

	public static Autodesk.Revit.DB.ProjectPosition GetOriginPosition(Document doc) => doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero);

	public static List<ViewSheetSet> GetViewSheetSets(Document doc)
	{
		var valSheetSets = new FilteredElementCollector(doc)
				.WhereElementIsNotElementType()
				.WherePasses(new ElementClassFilter(typeof(ViewSheetSet)))
				.OfType<ViewSheetSet>()
				.ToList();

		return valSheetSets;
	}

	public static FormatOptions GetParameterFormatOptions(Parameter param)
	{
		var units = GetProjectUnits();
		// Requires SetProjectUnits to have been called first, otherwise units is null. The
		// digit-grouping change applies to the FormatOptions value returned by this call.
		FormatOptions option = units.GetFormatOptions(param.Definition.GetDataType());
		option.UseDigitGrouping = false;

		return option;
	}

	public static string? SanitizeXmlString(string? input)
	{
		if (input == null) return null;
		input = TextSanitizer.Scrub(input, null);
		return System.Xml.XmlConvert.VerifyXmlChars(input);
	}

	public static string GetParameterDisplayValue(Parameter? p, Document doc)
	{
		if (p == null) return null;

		switch (p.StorageType)
		{
			case StorageType.Double:
				string retval = String.Empty;
				var paramType = p.GetUnitTypeId();

				// A parameter whose unit is not a real unit has no display formatting, so the raw
				// internal double is written in invariant culture.
				if (!UnitUtils.IsUnit(paramType))
				{
					return p.AsDouble().ToString(CultureInfo.InvariantCulture);
				}

				// Metric length, area and volume are formatted with MetricUnit at 0.001 accuracy
				// and without digit grouping, whatever the project units are. If that formatting
				// returns an empty string, the project-unit path below runs instead.
				if (paramType == UnitTypeId.Meters || paramType == UnitTypeId.SquareMeters || paramType == UnitTypeId.CubicMeters)
				{
					FormatValueOptions format = new FormatValueOptions();
					format.SetFormatOptions(new FormatOptions(paramType) { UseDefault = false, UseDigitGrouping = false, Accuracy = 0.001 });

					retval = UnitFormatUtils.Format(MetricUnit, p.Definition.GetDataType(), p.AsDouble(), false, format);
				}

				if (retval == String.Empty)
				{
					try
					{
						// Uses the project format options with digit grouping turned off. If this
						// call throws, the document's default formatting is used instead.
						retval = p.AsValueString(GetParameterFormatOptions(p));
					}
					catch
					{
						retval = p.AsValueString();
					}


					if (!String.IsNullOrEmpty(retval))
					{
						// Finds where the number starts in the formatted text. If no character
						// from valueStartChars occurs, startsHere is -1 and the trim below is
						// skipped, so the full formatted string is kept.
						int startsHere = retval.IndexOfAny(valueStartChars);
						int stopsHere = startsHere;

						for (; stopsHere >= 0 && stopsHere < retval.Length; stopsHere++)
						{
							char c = retval[stopsHere];

							// Digits, separators, sign, space and feet/inch marks ('  ") are
							// treated as part of the value. Scanning stops at the first other
							// character, which cuts off a trailing unit symbol.
							if ((c < '0' || c > '9') && (c != '.' && c != ',' && c != '"' && c != '/' && c != ' ' && c != '-' && c != '\'' && c != '+' && c != ':'))
								break;
						}

						// Keeps only the numeric span. For example, "12.5 m²" with a start at
						// index 0 and a stop at index 5 gives "12.5".
						if (startsHere >= 0 && startsHere <= stopsHere)
							retval = retval.Substring(startsHere, stopsHere - startsHere).Trim();
					}
				}

				// Last fallback. The raw internal value in invariant culture is returned, so a
				// double parameter never comes back empty.
				if (string.IsNullOrEmpty(retval)) retval = p.AsDouble().ToString(CultureInfo.InvariantCulture);

				return retval;

			case StorageType.ElementId:
				var elemType = doc.GetElement(p.AsElementId());
				return elemType?.Name;

			case StorageType.Integer:
				// Built-in integer parameters are shown through their display string. Shared or
				// project parameters are shown as the plain integer.
				return (p.Definition is InternalDefinition)
					? p.AsValueString()
					: p.AsInteger().ToString();

			case StorageType.None:
				return null;

			case StorageType.String:
				// Prefers the formatted display string and falls back to the stored raw string.
				return p.AsValueString() ?? p.AsString();

			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Builds an MD5 hash over the elementID bytes followed by the UTF-8 bytes of input. The result
	/// is Base64 with the '=' padding removed, so 16 bytes give 22 characters. A null salt returns
	/// input unchanged.
	/// </summary>
	public static string ComputeSaltedHash(string input, byte[] elementID)
	{
		if (elementID == null) return input;
		byte[] bytes = Encoding.UTF8.GetBytes(input);
		byte[] comb = new byte[elementID.Length + bytes.Length];
		elementID.CopyTo(comb, 0);
		bytes.CopyTo(comb, elementID.Length);
		return Convert.ToBase64String(MD5.ComputeHash(comb)).TrimEnd('=');

	}

	public static string GetElementHash(Document doc, long elementId, byte[] viewId)
	{

		// Element id 0 is treated as having no element, so no hash is made.
		if (elementId == 0)
		{
			return null;
		}
		else
		{
			Element element = doc.GetElement(ElementIdExtensions.ToElementId(elementId));
			return element == null ? null : ComputeSaltedHash(element.UniqueId, viewId);
		}

	}

	public static string? GetHashedValue(string uniqueID, byte[]? elemID)
	{
		// Only ids that contain the marker string are hashed. Any other id is returned as it is.
		if (!uniqueID.Contains(StringTable.kjf(1874085065))) return uniqueID;

		return ComputeSaltedHash(uniqueID, elemID);
	}

	public static double? GetViewRangeOffset(View view, PlanViewPlane plane)
	{
		// Only plan views have a view range. Any other view returns null.
		if (!(view is ViewPlan)) return null;

		var rangeSetting = ((ViewPlan)view).GetViewRange();
		return rangeSetting?.GetOffset(plane);
	}

	public static void AutoDismissDialog(object sender, DialogBoxShowingEventArgs e)
	{
		if (e is TaskDialogShowingEventArgs ev)
			if (ev.DialogId.Equals(StringTable.kjf(1874194555)) | ev.Message.EndsWith(StringTable.kjf(1874194432)))
				ev.OverrideResult((int)TaskDialogResult.Close);
	}
}
