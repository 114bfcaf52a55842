/// <summary>
/// Anything with a name that can be both read and replaced.
/// </summary>
internal interface INamedResource
{
    string GetName();
    void SetName(string name);
}
