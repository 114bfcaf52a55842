using System.Collections.Generic;

internal sealed class PageQuery
{
    public ErrorFactory.IError Api;
    /// <summary>
    /// A null PageSize means no page size was requested.
    /// </summary>
    public int? PageSize;
}
