/*
 * Plain data holder for a building model record: two long ids, a name, a flag and a list of field
 * values, each exposed as a get/set property with no checks.
 */
using System.Collections.Generic;

internal sealed class BuildingModel
{
  private long buildingModelId;
  private long folderId;
  private string name;
  private bool modelFile;
  /// <summary>
  /// Nothing here initialises this list, so it stays null until assigned.
  /// </summary>
  private List<FieldValue> metadata;

  public long BuildingModelId { get => buildingModelId; set => buildingModelId = value; }
  public long FolderId { get => folderId; set => folderId = value; }
  public string Name { get => name; set => name = value; }
  public bool ModelFile { get => modelFile; set => modelFile = value; }
  public List<FieldValue> Metadata { get => metadata; set => metadata = value; }
}
