using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ServiceChannel : TimedRequestHandler
{
    protected int Priority;

    protected string PrimaryKey;

    protected string SecondaryKey;

    public ServiceChannel(string primaryKey, string secondaryKey, string target)
        : base(target, false)
    {
        Priority = 1;
        PrimaryKey = primaryKey;
        SecondaryKey = secondaryKey;
    }

    protected XmlApiClientBase.RequestBuilder CreateTarget(string errMsg)
    {
        // Each request carries the channel priority, which starts at 1, plus both keys as
        // attributes.
        XmlApiClientBase.RequestBuilder builder = new XmlApiClientBase.RequestBuilder(errMsg, Priority);
        builder.AddAttribute(StringTable.Get(1874150680), PrimaryKey);
        builder.AddAttribute(StringTable.Get(1874150716), SecondaryKey);
        return builder;
    }
}
