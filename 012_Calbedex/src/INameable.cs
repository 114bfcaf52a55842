/// <summary>
/// Gets and sets a single string name.
/// </summary>
internal interface INameable
{
    string GetName();
    void SetName(string name);
}
