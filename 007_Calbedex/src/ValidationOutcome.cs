/*
 * Result holding a MappingKind, read-only lists of error and warning records, and an optional
 * fallback record. Inputs are copied into new lists, so later changes to the source sequences do
 * not show through.
 */
using System.Collections.Generic;

internal sealed class ValidationOutcome<TRecord> where TRecord : FileRecord
{
	private readonly MappingKind context;

	private readonly IReadOnlyList<TRecord> errors;

	private readonly IReadOnlyList<TRecord> warnings;

	private readonly TRecord fallback;

	/// <summary>
	/// Gives empty error and warning lists and a null fallback.
	/// </summary>
	internal ValidationOutcome(MappingKind kind)
	{
		context = kind;
		errors = new List<TRecord>().AsReadOnly();
		warnings = new List<TRecord>().AsReadOnly();
		fallback = null;
	}

	internal ValidationOutcome(MappingKind kind, IEnumerable<TRecord> errorRecords, IEnumerable<TRecord> warningRecords, TRecord fallbackRecord = null)
	{
		context = kind;
		errors = new List<TRecord>(errorRecords).AsReadOnly();
		warnings = new List<TRecord>(warningRecords).AsReadOnly();
		fallback = fallbackRecord;
	}

	public MappingKind GetContext()
	{
		return context;
	}

	public IReadOnlyList<TRecord> GetErrors()
	{
		return errors;
	}

	public IReadOnlyList<TRecord> GetWarnings()
	{
		return warnings;
	}

	public TRecord GetFallback()
	{
		return fallback;
	}
}
