using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed class UploadItem : IIdentityToken, IIdentitySource, bvx
{
    private readonly azz _identity;
    private readonly string _displayName;
    private readonly string _identityPath;
    private readonly azj _store;

    public UploadItem(azz identity, string displayName, string identityPath, azj store)
    {
        _identity = identity;
        _displayName = displayName;
        _identityPath = identityPath;
        _store = store;
    }

    public azz GetIdentity()
    {
        return _identity;
    }

    public string GetDisplayName()
    {
        return _displayName;
    }

    /// <summary>
    /// Returns an empty string when the identity file is absent, so callers can test for emptiness
    /// instead of catching a missing-file error.
    /// </summary>
    public string __ndebbba3601ae7ee0a1d68b53()
    {
        if (!IsSignedIn())
        {
            return string.Empty;
        }

        return azk.mzi(GetIdentityName());
    }

    public string GetIdentityName()
    {
        return _identityPath;
    }

    public bool IsSignedIn()
    {
        // Being signed in means only that the file exists at the given path; expiry and validity
        // are checked separately.
        return File.Exists(GetIdentityName());
    }

    public bool IsExpired()
    {
        return _store.__n77465481affcdb6e7ceb357e(GetIdentityName());
    }

    public bool IsValid()
    {
        List<string> entries = _store.__n42d7f031c1127912fcc43a77(GetIdentityName());
        // An empty entry list counts as valid, because All returns true on an empty sequence.
        return entries.All(entry => entry == _store.__n883ae50a6a13a2df99287e05());
    }

    public hs GetDetails()
    {
        return _store.__n4cd037755ce143f46282e305(GetIdentityName());
    }

    public hs GetPreview()
    {
        return _store.__ncae43f1691d658ac04acba89(GetIdentityName());
    }

    public hs GetMetadata()
    {
        return _store.__nfdfcac5708341d3853ef4696(GetIdentityName());
    }
}
