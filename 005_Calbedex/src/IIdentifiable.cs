/// <summary>
/// Exposes a record key together with a name and a description.
/// </summary>
internal interface IIdentifiable
{
    RecordKey GetKey();
    string GetName();
    string GetDescription();
}
