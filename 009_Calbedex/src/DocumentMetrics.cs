/*
 * Holds a document's bounds, pivot, offset, scale, rotation, unit, revision and two texts, either
 * set directly or read from XML. The XML constructor finds one child element, reads its version
 * attribute and then reads more attribute groups as the version rises. Missing attributes, or ones
 * equal to a sentinel string, parse to 0, false or null. The corner getters package pairs of these
 * fields as Vector2 values, and HasExtent tests them.
 */
using System.Globalization;
using System.Xml.Linq;

internal sealed class DocumentMetrics {
	
	private double minX0;
	
	private double minY0;
	
	private double maxX0;
	
	private double maxY0;
	
	private double pivotX0;
	
	private double pivotY0;
	
	private double offsetX0;
	
	private double scale0;
	
	private bool isFixed0;
	
	private double rotation0;
	
	private string primaryText0;
	
	private string secondaryText0;
	
	private ProjectionKind unit0;
	
	private long? revision0;
	
	public DocumentMetrics(string primaryText, string secondaryText) {
		SetPrimaryText(primaryText);
		SetSecondaryText(secondaryText);
	}
	
	/// <summary>
	/// On empty input or a missing child element this returns at once with isEmpty true and every
	/// field at its default.
	/// </summary>
	public DocumentMetrics(string xml, out bool isEmpty) {
		if (xml == string.Empty) {
			isEmpty = true;
			return;
		}
		XElement element = XElement.Parse(xml).Element(StringTable.kjf(1874179305));
		if (element == null) {
			isEmpty = true;
			return;
		}
		// The version decides which groups are read. Below 2 none are, so both texts stay null and
		// isEmpty comes out true.
		int version = int.Parse(element.Attribute(StringTable.kjf(1874179224)).Value);
		if (version >= 2) {
			SetMinX(ParseDouble(element.Attribute(StringTable.kjf(1874179207))?.Value));
			SetMinY(ParseDouble(element.Attribute(StringTable.kjf(1874179261))?.Value));
			SetMaxX(ParseDouble(element.Attribute(StringTable.kjf(1874179250))?.Value));
			SetMaxY(ParseDouble(element.Attribute(StringTable.kjf(1874179237))?.Value));
			SetPivotX(ParseDouble(element.Attribute(StringTable.kjf(1874179160))?.Value));
			SetOffsetX(ParseDouble(element.Attribute(StringTable.kjf(1874179148))?.Value));
			SetPivotY(ParseDouble(element.Attribute(StringTable.kjf(1874179198))?.Value));
			SetSecondaryText(element.Attribute(StringTable.kjf(1874179184))?.Value);
			SetPrimaryText(element.Attribute(StringTable.kjf(1874179095))?.Value);
			// Version-2 data has no scale, fixed flag, rotation or unit, so they start neutral:
			// scale 1, not fixed, rotation 0, default unit.
			SetScale(1d);
			SetIsFixed(false);
			SetRotation(0d);
			SetUnit(default(ProjectionKind));
		}
		if (version >= 3) {
			// From version 3 these overwrite the version-2 values. A missing scale attribute gives
			// 0 here, not 1.
			SetScale(ParseDouble(element.Attribute(StringTable.kjf(1874176326))?.Value));
			SetIsFixed(ParseBool(element.Attribute(StringTable.kjf(1874179132))?.Value));
			SetRotation(ParseDouble(element.Attribute(StringTable.kjf(1874179115))?.Value));
			SetUnit((ProjectionKind)ParseInt(element.Attribute(StringTable.kjf(1874179036))?.Value));
		}
		if (version >= 4) {
			// Revision stays null below version 4 or when the attribute is absent.
			SetRevision(ParseLong(element.Attribute(StringTable.kjf(1874179020))?.Value));
		}
		// Texts equal to the same sentinel the parse helpers treat as missing are turned into
		// null.
		if (GetSecondaryText() == StringTable.kjf(1874186234)) {
			SetSecondaryText(null);
		}
		if (GetPrimaryText() == StringTable.kjf(1874186234)) {
			SetPrimaryText(null);
		}
		// Only the primary text decides this. An empty-string primary text counts as present here,
		// although IsPrimaryTextEmpty reports it as empty.
		isEmpty = GetPrimaryText() == null;
	}
	
	public double GetMinX() {
		return minX0;
	}
	
	public void SetMinX(double value) {
		minX0 = value;
	}
	
	public double GetMinY() {
		return minY0;
	}
	
	public void SetMinY(double value) {
		minY0 = value;
	}
	
	public double GetMaxX() {
		return maxX0;
	}
	
	public void SetMaxX(double value) {
		maxX0 = value;
	}
	
	public double GetMaxY() {
		return maxY0;
	}
	
	public void SetMaxY(double value) {
		maxY0 = value;
	}
	
	public double GetPivotX() {
		return pivotX0;
	}
	
	public void SetPivotX(double value) {
		pivotX0 = value;
	}
	
	public double GetPivotY() {
		return pivotY0;
	}
	
	public void SetPivotY(double value) {
		pivotY0 = value;
	}
	
	public double GetOffsetX() {
		return offsetX0;
	}
	
	public void SetOffsetX(double value) {
		offsetX0 = value;
	}
	
	public double GetScale() {
		return scale0;
	}
	
	public void SetScale(double value) {
		scale0 = value;
	}
	
	public bool GetIsFixed() {
		return isFixed0;
	}
	
	public void SetIsFixed(bool value) {
		isFixed0 = value;
	}
	
	public double GetRotation() {
		return rotation0;
	}
	
	public void SetRotation(double value) {
		rotation0 = value;
	}
	
	public string GetPrimaryText() {
		return primaryText0;
	}
	
	public void SetPrimaryText(string value) {
		primaryText0 = value;
	}
	
	public string GetSecondaryText() {
		return secondaryText0;
	}
	
	public void SetSecondaryText(string value) {
		secondaryText0 = value;
	}
	
	public ProjectionKind GetUnit() {
		return unit0;
	}
	
	public void SetUnit(ProjectionKind value) {
		unit0 = value;
	}
	
	public long? GetRevision() {
		return revision0;
	}
	
	public void SetRevision(long? value) {
		revision0 = value;
	}
	
	public Vector2 GetMinCorner() {
		return new Vector2(GetMinX(), GetMinY());
	}
	
	public Vector2 GetMaxCorner() {
		return new Vector2(GetMaxX(), GetMaxY());
	}
	
	/// <summary>
	/// Pairs the offset X with the pivot Y.
	/// </summary>
	public Vector2 GetOffsetCorner() {
		return new Vector2(GetOffsetX(), GetPivotY());
	}
	
	/// <summary>
	/// Any secondary text means an extent. Otherwise both max values and the min X must be nonzero,
	/// and min Y is not checked. For example, max (10, 5) with min X 0 gives false.
	/// </summary>
	public bool HasExtent() {
		if (GetSecondaryText() != null) {
			return true;
		}
		if (GetMaxX() == 0d || GetMaxY() == 0d) {
			return false;
		}
		return GetMinX() != 0d;
	}
	
	public bool IsPrimaryTextEmpty() {
		return string.IsNullOrEmpty(GetPrimaryText());
	}
	
	/// <summary>
	/// Null, empty or the sentinel gives 0. Any other text must parse, or the call throws.
	/// </summary>
	private static int ParseInt(string value) {
		if (string.IsNullOrEmpty(value) || value == StringTable.kjf(1874186234)) {
			return 0;
		}
		return int.Parse(value);
	}
	
	/// <summary>
	/// The invariant culture makes "1.5" read the same in every locale.
	/// </summary>
	private static double ParseDouble(string value) {
		if (string.IsNullOrEmpty(value) || value == StringTable.kjf(1874186234)) {
			return 0d;
		}
		return double.Parse(value, CultureInfo.InvariantCulture);
	}
	
	private static bool ParseBool(string value) {
		if (string.IsNullOrEmpty(value) || value == StringTable.kjf(1874186234)) {
			return false;
		}
		return bool.Parse(value);
	}
	
	/// <summary>
	/// Returns null instead of 0, so an absent revision stays distinct from revision 0.
	/// </summary>
	private static long? ParseLong(string value) {
		if (string.IsNullOrEmpty(value) || value == StringTable.kjf(1874186234)) {
			return null;
		}
		return long.Parse(value);
	}
}
