/*
 * Holds a target id, five flags and two string lists as plain Get/Set pairs. Setters overwrite
 * without checks. Lists are stored and returned as the same instance, so a caller who changes a
 * list returned by GetTags or GetAliases changes this object's state.
 */
using System.Collections.Generic;

internal sealed class SelectionState : IToggleSettings
{
	private EntityId _target;
	private bool _isEnabled;
	private bool _isVisible;
	private bool _isLocked;
	private bool _isDirty;
	private bool _isReadOnly;
	/// <summary>
	/// Null until SetTags assigns a list.
	/// </summary>
	private List<string> _tags;
	private List<string> _aliases;

	public EntityId GetTarget() => _target;

	public void SetTarget(EntityId value) => _target = value;

	public bool GetIsEnabled() => _isEnabled;

	public void SetIsEnabled(bool value) => _isEnabled = value;

	public bool GetIsVisible() => _isVisible;

	public void SetIsVisible(bool value) => _isVisible = value;

	public bool GetIsLocked() => _isLocked;

	public void SetIsLocked(bool value) => _isLocked = value;

	public bool GetIsDirty() => _isDirty;

	public void SetIsDirty(bool value) => _isDirty = value;

	public bool GetIsReadOnly() => _isReadOnly;

	public void SetIsReadOnly(bool value) => _isReadOnly = value;

	public List<string> GetTags() => _tags;

	public void SetTags(List<string> value) => _tags = value;

	public List<string> GetAliases() => _aliases;

	public void SetAliases(List<string> value) => _aliases = value;
}
