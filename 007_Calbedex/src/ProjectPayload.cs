/*
 * A data-contract entity payload for a project, in which the project ID, the drawings and the
 * building base ID are required members and the view-settings Model field is optional.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

internal sealed class ProjectPayload : EntityBase<PlacementModel>
{
	private long projectId;

	[DataMember(IsRequired = false)]
	public ViewSettings Model;

	private List<DrawingItem> drawings;

	private long buildingBaseId;

	/// <summary>
	/// IsRequired makes deserialization fail when the member is absent.
	/// </summary>
	[DataMember(IsRequired = true)]
	public long ProjectID
	{
		get
		{
			return projectId;
		}
		set
		{
			projectId = value;
		}
	}

	[DataMember(IsRequired = true)]
	public List<DrawingItem> Drawings
	{
		get
		{
			return drawings;
		}
		set
		{
			drawings = value;
		}
	}

	[DataMember(IsRequired = true)]
	public long BuildingBaseID
	{
		get
		{
			return buildingBaseId;
		}
		set
		{
			buildingBaseId = value;
		}
	}
}
