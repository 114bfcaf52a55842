/*
 * A mutable settings holder that exposes each field through a get/set method pair with no checks.
 */
using System.Collections.Generic;

/// <summary>
/// Options used when validating.
/// </summary>
internal sealed class ValidationOptions
{
	private bool _profilerEnabled;
	private Vector3 _source;
	private double _offset;
	/// <summary>
	/// Read and written through GetLowerBound and SetLowerBound; it defaults to 0.15.
	/// </summary>
	private double _renderScale = 0.15;
	/// <summary>
	/// Read and written through GetUpperBound and SetUpperBound; it defaults to 1.16. Nothing keeps
	/// it above the lower bound.
	/// </summary>
	private double _idleTreshHold = 1.16;

	private Dictionary<string, string> _profilerSettings = new Dictionary<string, string>();

	public ValidationOptions()
	{
	}

	public double GetLowerBound() => _renderScale;

	public void SetLowerBound(double value) => _renderScale = value;

	/// <summary>
	/// Indicates whether it is enabled or not
	/// </summary>
	/// <returns></returns>
	public bool GetIsEnabled() => _profilerEnabled;

	public void SetIsEnabled(bool value) => _profilerEnabled = value;

	public Vector3 GetSource() => _source;

	public void SetSource(Vector3 value) => _source = value;

	public double GetUpperBound() => _idleTreshHold;

	public void SetUpperBound(double value) => _idleTreshHold = value;

	public double GetOffset() => _offset;

	public void SetOffset(double value) => _offset = value;

	/// <summary>
	/// Returns the stored dictionary itself, so edits made by callers change these options;
	/// SetOverrides also accepts null.
	/// </summary>
	public Dictionary<string, string> GetOverrides() => _profilerSettings;

	public void SetOverrides(Dictionary<string, string> value) => _profilerSettings = value;
}
