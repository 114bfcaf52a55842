using System;
using System.Collections.Generic;

/// <summary>
/// None of the three lists is created here, so each stays null until assigned.
/// </summary>
internal sealed class ItemGroups<T>
{
	public List<T> Primary;

	public List<T> Secondary;

	public List<T> Tertiary;
}
