/*
 * Point list that can render each point rounded to a given precision, one per line; an empty list
 * gives an empty string.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// List of UV1 
/// </summary>
internal sealed class PointList : List<UV1>
{
	#region Methods
	public string FormatPoints(int RoundInts)
	{
		string UV1 = String.Empty;
		foreach (UV1 p1 in this)
		{
			UV1 += p1.StringRound(RoundInts) + "\n";
		}
		return UV1;
	}
	#endregion
}
