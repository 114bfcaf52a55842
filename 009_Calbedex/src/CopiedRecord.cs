internal sealed class CopiedRecord : ViewOptions2 {
	
	private string lookupKey0;
	
	private bool isVisible0;
	
	private bool isLocked0;
	
	private bool isDirty0;
	
	/// <summary>
	/// Copies the shared fields from source, but resets the lookup key and the three flags, so a
	/// copy starts hidden, unlocked and clean.
	/// </summary>
	public CopiedRecord(ViewOptions2 source) {
		this.SetElevation(source.GetElevation());
		this.Tags = source.Tags;
		this.SetLevelId(source.GetLevelId());
		this.Guid = source.Guid;
		this.Name = source.Name;
		this.SetLabel(source.GetLabel());
		this.SetLookupKey(string.Empty);
		this.SetIsVisible(false);
		this.SetIsLocked(false);
		this.SetIsDirty(false);
	}
	
	public string GetLookupKey() {
		return lookupKey0;
	}
	
	public void SetLookupKey(string value) {
		lookupKey0 = value;
	}
	
	public bool GetIsVisible() {
		return isVisible0;
	}
	
	public void SetIsVisible(bool value) {
		isVisible0 = value;
	}
	
	public bool GetIsLocked() {
		return isLocked0;
	}
	
	public void SetIsLocked(bool value) {
		isLocked0 = value;
	}
	
	public bool GetIsDirty() {
		return isDirty0;
	}
	
	public void SetIsDirty(bool value) {
		isDirty0 = value;
	}
	
	/// <summary>
	/// Looked up again on every read, so it follows the current lookup key.
	/// </summary>
	public TaskRecord ResolvedItem {
		get {
			return LevelMappingHelper.GetEntry(this.GetLookupKey());
		}
	}
}
