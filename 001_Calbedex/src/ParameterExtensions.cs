using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

/// <summary>
/// Utilities class for sorting parameters.
/// </summary>
public static class ParameterExtensions
{
	/// <summary>
	/// Sort the parameters.
	/// </summary>
	/// <typeparam name="TKey"> The key.</typeparam>
	/// <param name="parameters"> The parameters.</param>
	/// <param name="keySelector"> The key selector.</param>
	/// <returns> The selected parameters.</returns>
	public static IEnumerable<Parameter> SortedParameters<TKey>(this ParameterSet parameters, Func<Parameter, TKey> keySelector)
	{
		// Returns null, not an empty sequence, for a missing or empty set.
		if (parameters == null || parameters.IsEmpty)
			return null;

		var parametersList = parameters.Cast<Parameter>();
		// Sorted highest key first; ToList runs the sort once here.
		return parametersList.Select(p => p).OrderByDescending(keySelector).ToList();
	}
}
