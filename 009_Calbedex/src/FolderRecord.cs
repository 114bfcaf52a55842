using System.Collections.Generic;

/// <summary>
/// A folder of the project as the upload window shows it: its id, parent, name, write permission
/// and the metadata its drawings and models require.
/// </summary>
public sealed class FolderRecord
{
    private Identifier2 id;
    private Identifier2? parentId;
    private string name;
    private bool hasWritePermission;
    private List<Identifier2> drawingMetaData;
    private List<Identifier2> modelMetaData;

    public Identifier2 GetId() => id;

    public void SetId(Identifier2 value) => id = value;

    public Identifier2? GetParentId() => parentId;

    public void SetParentId(Identifier2? value) => parentId = value;

    public string GetName() => name;

    public void SetName(string value) => name = value;

    public bool GetHasWritePermission() => hasWritePermission;

    public void SetHasWritePermission(bool value) => hasWritePermission = value;

    public List<Identifier2> GetDrawingMetaData() => drawingMetaData;

    public void SetDrawingMetaData(List<Identifier2> value) => drawingMetaData = value;

    public List<Identifier2> GetModelMetaData() => modelMetaData;

    public void SetModelMetaData(List<Identifier2> value) => modelMetaData = value;
}
