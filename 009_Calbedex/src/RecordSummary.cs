internal sealed class RecordSummary : ArticleRecord {
	
	private string primaryCode0;
	
	private string secondaryCode0;
	
	/// <summary>
	/// Fields cross over under other names: the record's model external id becomes the title and its id the
	/// length. A null drawing info leaves description and both codes null.
	/// </summary>
	public static RecordSummary FromRecord(UploadRecord3 record) {
		RecordSummary summary = new RecordSummary();
		summary.SetTitle(record.GetModelExternalId());
		summary.SetLength(record.GetId());
		summary.SetDescription(record.GetDrawingInfo()?.GetFirstValue());
		summary.SetCreatedAt(record.GetUploadDate());
		summary.SetAuthor(record.GetPackagePath());
		summary.SetCategory(record.GetGeometrySelection());
		summary.SetLocation(record.GetFileExternalId());
		summary.SetPrimaryCode(record.GetDrawingInfo()?.GetSecondValue());
		summary.SetSummary(record.GetFileName());
		summary.SetSecondaryCode(record.GetDrawingInfo()?.GetThirdValue());
		// Priority comes from the same geometry selection stored as the category.
		summary.SetPriority(UploadConfiguration.ParseItemCount(record.GetGeometrySelection()));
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
