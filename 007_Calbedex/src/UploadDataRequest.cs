/*
 * Upload request entity for a ProjectManifest that carries a project id, a building base id and
 * the list of model files. Both ids start at 0 and the list starts as null.
 */
using System.Collections.Generic;

#nullable disable

internal sealed class UploadDataRequest : EntityBase<ProjectManifest>
{
  private long _projectId;
  private long _buildingBaseId;
  private List<ModelInfo> _uploadDataRequestFiles;

  public long ProjectID
  {
    get => this._projectId;
    set => this._projectId = value;
  }

  public long BuildingBaseID
  {
    get => this._buildingBaseId;
    set => this._buildingBaseId = value;
  }

  public List<ModelInfo> UploadDataRequestFiles
  {
    get => this._uploadDataRequestFiles;
    // Stores the list reference as given, so the caller and the request share it.
    set => this._uploadDataRequestFiles = value;
  }
}
