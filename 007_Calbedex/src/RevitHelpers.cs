/*
 * Static Revit helpers for querying views, sheet sets and project position, for turning parameter
 * values into display text, and for hashing identifiers. Display formatting depends on
 * activeUnits, which SetActiveUnits must fill before GetFormatOptionsForParameter runs, including
 * when the non-metric double path reaches it. Hashing runs the shared MD5 instance over the input
 * with a salt prepended. Without a salt, the value passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

public static partial class RevitHelpers
{
	private sealed class DocumentHolder
	{
		public Document document;
	}

	private sealed partial class ViewQueryState<T, V> where T : View
	{
		public Document document;

		public V argument;

		public List<T> results;
	}

	private static List<ViewType> viewTypes;

	private static Units activeUnits;

	private static readonly Units defaultUnits;

	/// <summary>
	/// Characters that may open the numeric part of a formatted value.
	/// </summary>
	private static char[] numberStartChars = "0123456789-+.".ToCharArray();

	private static MD5 hasher;

	public static Units GetActiveUnits()
	{
		return activeUnits;
	}

	public static void SetActiveUnits(Units units)
	{
		activeUnits = units;
	}

	/// <summary>
	/// Packs the arguments into a state object whose ldl method is run through UiDispatcher.Invoke.
	/// The results list is returned as it stands once Invoke returns.
	/// </summary>
	public static List<T> RunViewQuery<T, V>(Document document, V argument) where T : View
	{
		ViewQueryState<T, V> state = new ViewQueryState<T, V>();
		state.document = document;
		state.argument = argument;
		state.results = new List<T>();
		UiDispatcher.Invoke(new Action(state.ldl), null);
		return state.results;
	}

	public static List<View3D> GetNonTemplateViews3D(Document document)
	{
		List<View3D> list = new List<View3D>();
		FilteredElementCollector collector = new FilteredElementCollector(document);
		collector.OfCategory(BuiltInCategory.OST_Views);
		foreach (Element element in collector)
		{
			if (!(element is View3D view))
			{
				continue;
			}
			try
			{
				ViewType viewType = view.ViewType;
				// Keeps 3D, walkthrough and rendering views that are not templates. Any failure
				// while reading a view is logged with the view's name and rethrown, which ends the
				// whole scan.
				if ((viewType != ViewType.ThreeD && viewType != ViewType.Walkthrough && viewType != ViewType.Rendering) || view.IsTemplate)
				{
					continue;
				}
				list.Add(view);
			}
			catch (Exception ex)
			{
				Logger.LogError(ResourceStringLoader.LookupString(1372456459) + view.Name + ResourceStringLoader.LookupString(1372531557), ex);
				throw;
			}
		}
		return list;
	}

	public static View GetActiveView(Document document)
	{
		return document.ActiveView;
	}

	public static ProjectPosition GetOriginProjectPosition(Document document)
	{
		XYZ zero = XYZ.Zero;
		// Position of the model's internal origin under the active project location.
		return document.ActiveProjectLocation.GetProjectPosition(zero);
	}

	public static List<ViewSheetSet> GetViewSheetSets(Document document)
	{
		return new FilteredElementCollector(document).WhereElementIsNotElementType().WherePasses((ElementFilter)new ElementClassFilter(typeof(ViewSheetSet)))
			.OfType<ViewSheetSet>()
			.ToList();
	}

	public static FormatOptions GetFormatOptionsForParameter(Parameter parameter)
	{
		FormatOptions formatOptions = GetActiveUnits().GetFormatOptions(parameter.Definition.GetDataType());
		formatOptions.UseDigitGrouping = false;
		return formatOptions;
	}

	public static string SanitizeXmlText(string text)
	{
		if (text == null)
		{
			return null;
		}
		text = ReplacementTable.ApplyReplacements(text, null);
		// XmlConvert.VerifyXmlChars returns the text unchanged, or throws XmlException if a
		// character that XML forbids remains.
		return XmlConvert.VerifyXmlChars(text);
	}

	public static string GetParameterDisplayValue(Parameter parameter, Document document)
	{
		if (parameter == null)
		{
			return null;
		}
		switch (parameter.StorageType)
		{
		case StorageType.Double:
		{
			string text = string.Empty;
			ForgeTypeId unitTypeId = parameter.GetUnitTypeId();
			// A value without a unit is returned raw in invariant culture.
			if (!UnitUtils.IsUnit(unitTypeId))
			{
				return parameter.AsDouble().ToString(CultureInfo.InvariantCulture);
			}
			// Meter, square-meter and cubic-meter values are formatted against defaultUnits at
			// 0.001 accuracy, without digit grouping.
			if (unitTypeId == UnitTypeId.Meters || unitTypeId == UnitTypeId.SquareMeters || unitTypeId == UnitTypeId.CubicMeters)
			{
				FormatValueOptions formatValueOptions = new FormatValueOptions();
				formatValueOptions.SetFormatOptions(new FormatOptions(unitTypeId)
				{
					UseDefault = false,
					UseDigitGrouping = false,
					Accuracy = 0.001
				});
				text = UnitFormatUtils.Format(defaultUnits, parameter.Definition.GetDataType(), parameter.AsDouble(), false, formatValueOptions);
			}
			// Other units, or an empty metric result, fall back to AsValueString with the active
			// format options, and to plain AsValueString if that throws.
			if (text == string.Empty)
			{
				try
				{
					text = parameter.AsValueString(GetFormatOptionsForParameter(parameter));
				}
				catch
				{
					text = parameter.AsValueString();
				}
				if (!string.IsNullOrEmpty(text))
				{
					// Keeps only the first run of number-like characters. For "12.5 m²", start is
					// 0, the scan stops at 'm' with end 5, and the trimmed result is "12.5". Text
					// with no start character is left as it is.
					int start = text.IndexOfAny(numberStartChars);
					int end;
					for (end = start; end >= 0 && end < text.Length; end++)
					{
						char ch = text[end];
						if ((ch < '0' || ch > '9') && ch != '.' && ch != ',' && ch != '"' && ch != '/' && ch != ' ' && ch != '-' && ch != '\'' && ch != '+' && ch != ':')
						{
							break;
						}
					}
					if (start >= 0 && start <= end)
					{
						text = text.Substring(start, end - start).Trim();
					}
				}
			}
			// An empty result falls back to the raw double in invariant culture.
			if (string.IsNullOrEmpty(text))
			{
				return parameter.AsDouble().ToString(CultureInfo.InvariantCulture);
			}
			return text;
		}
		case StorageType.ElementId:
		{
			// A reference parameter shows the referenced element's name, or null if the id
			// resolves to nothing.
			Element element = document.GetElement(parameter.AsElementId());
			if (element == null)
			{
				return null;
			}
			return element.Name;
		}
		case StorageType.Integer:
			// Only internal definitions go through AsValueString; other definitions give the bare
			// integer.
			if (!(parameter.Definition is InternalDefinition))
			{
				return parameter.AsInteger().ToString();
			}
			return parameter.AsValueString();
		case StorageType.None:
			return null;
		case StorageType.String:
			return parameter.AsValueString() ?? parameter.AsString();
		default:
			throw new ArgumentOutOfRangeException(nameof(parameter));
		}
	}

	public static string ComputeSaltedHash(string value, byte[] salt)
	{
		// A null salt returns the input unhashed.
		if (salt == null)
		{
			return value;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(value);
		byte[] array = new byte[salt.Length + bytes.Length];
		salt.CopyTo(array, 0);
		bytes.CopyTo(array, salt.Length);
		// Hashes the salt followed by the UTF-8 bytes. MD5's 16 bytes encode to 24 Base64
		// characters ending in "==", and trimming leaves 22.
		return Convert.ToBase64String(hasher.ComputeHash(array)).TrimEnd('=');
	}

	public static string GetElementHash(Document document, long elementId, byte[] salt)
	{
		// An id of 0, or an id with no element, gives null. Otherwise the element's UniqueId is
		// hashed.
		if (elementId == 0)
		{
			return null;
		}
		Element element = document.GetElement(ElementIdExtensions.ToElementId(elementId));
		if (element == null)
		{
			return null;
		}
		return ComputeSaltedHash(element.UniqueId, salt);
	}

	public static string HashIfMarked(string value, byte[] salt)
	{
		// Only values that contain the looked-up marker string are hashed; all other values return
		// unchanged.
		if (!value.Contains(ResourceStringLoader.LookupString(1372570649)))
		{
			return value;
		}
		return ComputeSaltedHash(value, salt);
	}

	public static double? GetPlanViewOffset(View view, PlanViewPlane plane)
	{
		ViewPlan viewPlan = view as ViewPlan;
		// Non-plan views, and plans without a view range, give null.
		if (viewPlan == null)
		{
			return null;
		}
		PlanViewRange viewRange = viewPlan.GetViewRange();
		if (viewRange != null)
		{
			return viewRange.GetOffset(plane);
		}
		return null;
	}

	public static void OnTaskDialogShowing(object sender, DialogBoxShowingEventArgs args)
	{
		// The single | evaluates both tests, so Message is read even when the dialog id already
		// matches. On a match the dialog is closed with result 8 instead of waiting for the user
		// to answer.
		if (args is TaskDialogShowingEventArgs taskDialogShowingEventArgs && (taskDialogShowingEventArgs.DialogId.Equals(ResourceStringLoader.LookupString(1372486103)) | taskDialogShowingEventArgs.Message.EndsWith(ResourceStringLoader.LookupString(1372486060))))
		{
			taskDialogShowingEventArgs.OverrideResult(8);
		}
	}
}
