/*
 * Holds plain request and layout data: a project and folder id pair, a print layout's scale, page
 * size, grid and margins, an item reference with an optional index, and connection options with an
 * error callback, an optional retry flag and an endpoint.
 */
using System;
using System.Collections.Generic;



internal sealed class ProjectFolderRequest : EntityBase<FolderContents>
{
    public long ProjectID;
    public long FolderID;
}

internal sealed class PrintLayout
{
    public string Name;
    public double Scale;
    public int PageWidth;
    public int PageHeight;
    public int Columns;
    public int Rows;
    public double MarginLeft;
    public double MarginTop;
}








internal sealed class ItemReference
{
    public MessageFactory.IMessage Source;
    public int? Index;
}









public struct ConnectionOptions
{
    public Action<string, Exception> OnError;
    public bool? IsRetry;
    public Uri Endpoint;
}
