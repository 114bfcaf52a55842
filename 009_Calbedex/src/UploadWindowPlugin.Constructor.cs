/// <summary>
/// The upload window for one model: its data comes from the model (its exporter).
/// </summary>
internal sealed partial class UploadWindowPlugin
{
	public UploadWindowPlugin(IDataProvider dataProvider)
		: base(dataProvider)
	{
	}
}
