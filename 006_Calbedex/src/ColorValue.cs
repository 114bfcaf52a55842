/*
 * Pairs an integer index with a Revit color and compares such pairs, treating a null color and an
 * invalid color as separate states.
 */
using Autodesk.Revit.DB;

public sealed class ColorValue
{
	private int initialIntColor;

	private Autodesk.Revit.DB.Color initialColor;

	public int GetIndex()
	{
		return initialIntColor;
	}

	public void SetIndex(int value)
	{
		initialIntColor = value;
	}

	public Autodesk.Revit.DB.Color GetColor()
	{
		return initialColor;
	}

	public void SetColor(Autodesk.Revit.DB.Color value)
	{
		initialColor = value;
	}

	public static bool AreEqual(ColorValue first, ColorValue second)
	{
		if (first?.GetColor() is null && second?.GetColor() is null)
		{
			return true;
		}
		if (first?.GetColor() is null || second?.GetColor() is null || first.GetColor().IsValid != second.GetColor().IsValid)
		{
			return false;
		}
		// && binds tighter than ||, so two invalid colors match whatever their RGB values, while
		// two valid ones need equal red, green and blue. The index must match in every case.
		bool sameColor = !first.GetColor().IsValid || first.GetColor().Red == second.GetColor().Red
			&& first.GetColor().Green == second.GetColor().Green
			&& first.GetColor().Blue == second.GetColor().Blue;
		return first.GetIndex() == second.GetIndex() && sameColor;
	}

	public bool HasValidColor()
	{
		if (GetColor() is null)
		{
			return false;
		}
		return GetColor().IsValid;
	}

	public override string ToString()
	{
		// A null or invalid color prints as -1,-1,-1, which no real RGB triple such as 0,0,0 can
		// produce.
		int red = (GetColor() is null || !GetColor().IsValid) ? -1 : GetColor().Red;
		int green = (GetColor() is null || !GetColor().IsValid) ? -1 : GetColor().Green;
		int blue = (GetColor() is null || !GetColor().IsValid) ? -1 : GetColor().Blue;
		return string.Format("{0},{1},{2}", red, green, blue);
	}
}
