/// <summary>
/// Holds two flags and a string behind plain get/set pairs: IsEnabled reads and writes
/// _isFileUpdate, IsVisible _isPluginLogout, and Label _selectedFilePath, without any checks.
/// </summary>
internal sealed class ExportFlags
{
	public bool GetIsEnabled()
	{
		return this._isFileUpdate;
	}

	public void SetIsEnabled(bool value)
	{
		this._isFileUpdate = value;
	}

	public bool GetIsVisible()
	{
		return this._isPluginLogout;
	}

	public void SetIsVisible(bool value)
	{
		this._isPluginLogout = value;
	}

	public string GetLabel()
	{
		return this._selectedFilePath;
	}

	public void SetLabel(string value)
	{
		this._selectedFilePath = value;
	}

	private bool _isFileUpdate;

	private bool _isPluginLogout;

	private string _selectedFilePath;
}
