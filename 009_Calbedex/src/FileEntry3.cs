/*
 * A mutable struct holding a title, a description and an owner of the aliased credential type
 * behind get and set methods. Because it is a value type, calling a setter on a copy leaves the
 * original unchanged.
 */
using AuthenticationScheme = CredentialType;

internal struct FileEntry3
{
    #region Fields
    private string m_title;
    private string m_description;
    private AuthenticationScheme m_owner;
    #endregion Fields

    #region Methods
    public string GetTitle()
    {
        return m_title;
    }//GetTitle()

    public void SetTitle(string title)
    {
        m_title = title;
    }//SetTitle()

    public string GetDescription()
    {
        return m_description;
    }//GetDescription()

    public void SetDescription(string description)
    {
        m_description = description;
    }//SetDescription()

    public AuthenticationScheme GetOwner()
    {
        return m_owner;
    }//GetOwner()

    public void SetOwner(AuthenticationScheme owner)
    {
        m_owner = owner;
    }//SetOwner()
    #endregion Methods
}//FileEntry3
