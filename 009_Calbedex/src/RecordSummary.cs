internal sealed class RecordSummary : ArticleRecord {
	
	private string primaryCode0;
	
	private string secondaryCode0;
	
	/// <summary>
	/// Fields cross over under other names: the record's code becomes the title and its id the
	/// length. A null owner leaves description and both codes null.
	/// </summary>
	public static RecordSummary FromRecord(UploadRecord3 record) {
		RecordSummary summary = new RecordSummary();
		summary.SetTitle(record.GetCode());
		summary.SetLength(record.GetId());
		summary.SetDescription(record.GetOwner()?.GetFirstValue());
		summary.SetCreatedAt(record.GetCreatedAt());
		summary.SetAuthor(record.GetDescription());
		summary.SetCategory(record.GetReference());
		summary.SetLocation(record.GetLocation());
		summary.SetPrimaryCode(record.GetOwner()?.GetSecondValue());
		summary.SetSummary(record.GetTitle());
		summary.SetSecondaryCode(record.GetOwner()?.GetThirdValue());
		// Priority comes from the same reference string stored as the category.
		summary.SetPriority(UploadConfiguration.ParseItemCount(record.GetReference()));
		return summary;
	}
	
	public string GetPrimaryCode() {
		return primaryCode0;
	}
	
	public void SetPrimaryCode(string value) {
		primaryCode0 = value;
	}
	
	public string GetSecondaryCode() {
		return secondaryCode0;
	}
	
	public void SetSecondaryCode(string value) {
		secondaryCode0 = value;
	}
}
