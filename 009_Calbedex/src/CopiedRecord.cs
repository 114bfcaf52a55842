internal sealed class CopiedRecord : ViewOptions2 {
	
	private string mappedLevelCode0;
	
	private bool isNewLevel0;
	
	private bool isMapped0;
	
	private bool isIgnored0;
	
	/// <summary>
	/// Copies the shared fields from source, but resets the mapped level code and the three flags, so a
	/// copy starts as no new level, unmapped and not ignored.
	/// </summary>
	public CopiedRecord(ViewOptions2 source) {
		this.SetElevation(source.GetElevation());
		this.Tags = source.Tags;
		this.SetLevelId(source.GetLevelId());
		this.Guid = source.Guid;
		this.Name = source.Name;
		this.SetLabel(source.GetLabel());
		this.SetMappedLevelCode(string.Empty);
		this.SetIsNewLevel(false);
		this.SetIsMapped(false);
		this.SetIsIgnored(false);
	}
	
	public string GetMappedLevelCode() {
		return mappedLevelCode0;
	}
	
	public void SetMappedLevelCode(string value) {
		mappedLevelCode0 = value;
	}
	
	public bool GetIsNewLevel() {
		return isNewLevel0;
	}
	
	public void SetIsNewLevel(bool value) {
		isNewLevel0 = value;
	}
	
	public bool GetIsMapped() {
		return isMapped0;
	}
	
	public void SetIsMapped(bool value) {
		isMapped0 = value;
	}
	
	public bool GetIsIgnored() {
		return isIgnored0;
	}
	
	public void SetIsIgnored(bool value) {
		isIgnored0 = value;
	}
	
	/// <summary>
	/// Looked up again on every read, so it follows the current mapped level code.
	/// </summary>
	public TaskRecord ResolvedItem {
		get {
			return LevelMappingHelper.GetEntry(this.GetMappedLevelCode());
		}
	}
}
