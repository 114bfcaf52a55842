/*
 * Holds one level entry: a name exposed as an auto-property, plus a code, elevation, active flag,
 * description and user type kept in private fields behind Get/Set method pairs. The accessors do
 * no validation or conversion, so any value, null strings included, is stored and returned exactly
 * as given.
 */
using Calbedex.Plugins.Core.Client.Bim.Models;

public sealed class LevelUserEntry
{
    #region Methods

    public string GetCode()
    {
        return this.code_;
    }

    public void SetCode(string value)
    {
        this.code_ = value;
    }

    public double GetElevation()
    {
        return this.elevation_;
    }

    public void SetElevation(double value)
    {
        this.elevation_ = value;
    }

    public bool GetIsActive()
    {
        return this.isActive_;
    }

    public void SetIsActive(bool value)
    {
        this.isActive_ = value;
    }

    public string GetDescription()
    {
        return this.description_;
    }

    public void SetDescription(string value)
    {
        this.description_ = value;
    }

    public LevelUserType GetUserType()
    {
        return this.userType_;
    }

    public void SetUserType(LevelUserType value)
    {
        this.userType_ = value;
    }

    #endregion

    #region Properties

    public string Name { get; set; }

    #endregion

    #region Fields

    private string code_;

    /// <summary>
    /// Elevation stays 0 and the active flag false until their setters are called.
    /// </summary>
    private double elevation_;

    private bool isActive_;

    private string description_;

    private LevelUserType userType_;

    #endregion
}
