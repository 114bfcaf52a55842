using System.Collections.Generic;

/// <summary>
/// One folder of a project as the data source lists it (IProjectDataSource.GetTags): its id, name,
/// parent, write permission and the metadata its drawings and models must carry.
/// </summary>
public sealed class FolderRecord
{
    private Identifier2 id;
    private string name;
    private Identifier2? parentId;
    private bool hasWritePermission;
    private List<Identifier2> drawingMetaData;
    private List<Identifier2> modelMetaData;

    public Identifier2 GetID() => id;

    public void SetID(Identifier2 value) => id = value;

    public string GetName() => name;

    public void SetName(string value) => name = value;

    public Identifier2? GetParentID() => parentId;

    public void SetParentID(Identifier2? value) => parentId = value;

    public bool GetHasWritePermission() => hasWritePermission;

    public void SetHasWritePermission(bool value) => hasWritePermission = value;

    public List<Identifier2> GetDrawingMetaData() => drawingMetaData;

    public void SetDrawingMetaData(List<Identifier2> value) => drawingMetaData = value;

    public List<Identifier2> GetModelMetaData() => modelMetaData;

    public void SetModelMetaData(List<Identifier2> value) => modelMetaData = value;
}
