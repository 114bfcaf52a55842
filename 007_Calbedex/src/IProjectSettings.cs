/// <summary>
/// Project settings: GetStartDate and SetStartDate work on a nullable EntityId, alongside a
/// nullable deadline value, description and tag text, and a copy of the display items.
/// </summary>
public interface IProjectSettings {
	System.Nullable<EntityId> GetStartDate();
	void SetStartDate(System.Nullable<EntityId> value);
	System.Collections.Generic.List<IDisplayInfo> CopyItems();
	string GetDescriptionText();
	System.Nullable<EntityId> GetDeadlineValue();
	string GetTagText();
}
