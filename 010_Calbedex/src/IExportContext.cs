/// <summary>
/// Export context exposing a name, an optional model id, a scale setter, reset and validity.
/// </summary>
internal interface IExportContext
{
  string GetName();

  BuildingModelId? GetOptionalValue();

  void Reset();

  void SetScale(double scale);

  bool IsValid();
}
