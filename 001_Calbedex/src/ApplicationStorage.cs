/*
 * Builds storage request entries stamped with an application's identifier and name, on top of a
 * StorageBase created from a location and false. The constructors set the fields that
 * CreateStorageEntry writes as attributes, and each new builder also receives storageVersion,
 * which is 1 unless a derived class changes it.
 */
using System;

internal sealed class ApplicationStorage : StorageBase
{
    protected string applicationIdentifier;
    protected string applicationName;
    protected int storageVersion = 1;

    public ApplicationStorage(string applicationIdentifier, string applicationName, string location) : base(location, false)
    {
        this.applicationIdentifier = applicationIdentifier;
        this.applicationName = applicationName;
    }

    public ApplicationStorage(string applicationIdentifier, string location) : base(location, false)
    {
        this.applicationIdentifier = applicationIdentifier;
    }

    [Obsolete("Use constructor with 'applicationIdentifier'")]
    public ApplicationStorage(string location) : base(location, false)
    {
        applicationIdentifier = null;
    }

    /// <summary>
    /// Each call returns a new builder with two attributes; after the two-argument constructor the
    /// name attribute gets null, and after the obsolete one both attributes do.
    /// </summary>
    protected XmlApiClientBase.RequestBuilder CreateStorageEntry(string name)
    {
        XmlApiClientBase.RequestBuilder builder = new XmlApiClientBase.RequestBuilder(name, storageVersion);
        builder.WithAttribute(StringResolver.Resolve(539495622), applicationIdentifier);
        builder.WithAttribute(StringResolver.Resolve(539495466), applicationName);
        return builder;
    }
}
