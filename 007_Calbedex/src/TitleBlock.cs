/// <summary>
/// Plain holder for title-block values (name, code, scale, author, revision, owner), each read and
/// written through a get/set method pair that stores the value unchanged, without checks.
/// </summary>
public sealed class TitleBlock
{
    private string _name;
    private string _code;
    /// <summary>
    /// Nullable, so an unset scale stays distinct from a scale of zero; GetScale returns null until
    /// SetScale is called.
    /// </summary>
    private double? _scale;
    private string _author;
    private string _revision;
    private Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType _owner;

    public string GetName()
    {
        return this._name;
    }

    public void SetName(string value)
    {
        this._name = value;
    }

    public string GetCode()
    {
        return this._code;
    }

    public void SetCode(string value)
    {
        this._code = value;
    }

    public double? GetScale()
    {
        return this._scale;
    }

    public void SetScale(double? value)
    {
        this._scale = value;
    }

    public string GetAuthor()
    {
        return this._author;
    }

    public void SetAuthor(string value)
    {
        this._author = value;
    }

    public string GetRevision()
    {
        return this._revision;
    }

    public void SetRevision(string value)
    {
        this._revision = value;
    }

    public Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType GetOwner()
    {
        return this._owner;
    }

    public void SetOwner(Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType value)
    {
        this._owner = value;
    }
}
