/*
 * Turns a rejection id into one of three exceptions, and optionally sets a download debounce in
 * milliseconds from a positive cooldown.
 */
using System;
using System.Xml.Linq;

sealed class ExpiringEntry : AppModels
{
    public ExpiringEntry(string version, string baseUrl, TimeSpan ? downloadCooldown = null) : base(version, baseUrl)
    {
        // For example, a two-minute cooldown gives 120000; a null or non-positive cooldown keeps
        // the inherited value.
        if (downloadCooldown.HasValue && downloadCooldown.Value.TotalMinutes > 0)
            this.debounceForMsDownload = (int)downloadCooldown.Value.TotalMilliseconds;
    }
    /// <summary>
    /// The first matching id throws, and any other id returns false, so this method never returns
    /// true.
    /// </summary>
    public override bool ThrowIfRejected(string id, string ns, XElement pl, string expId, string apId, string mwId)
    {
        if (id == StringResolver.Resolve(539591865))
            throw new MissingAttributeException(ns, pl, expId);
        if (id == StringResolver.Resolve(539592012))
            throw new AuthException(ns, pl, expId);
        if (id == StringResolver.Resolve(539591837))
            throw new ApiFailure(ns, pl, expId);

        return false;
    }
}
