/*
 * Mutable data holder for one upload job, with public fields for its text details, counts,
 * settings and state.
 */
using System;
using System.Collections.Generic;

internal sealed class UploadJob
{
    public string Title;
    public string Description;
    public string Code;
    public DateTime CreatedAt;
    public string Owner;
    public List<ViewpointModel> Items;
    public List<Envelope> Comments;
    public string Path;
    public PrintSettings Options;
    public int Revision;
    public int Attempts;
    public string Label;
    public string Notes;
    public ClashState State;

    /// <summary>
    /// Only the two lists are created here, so they start empty, while the other reference fields
    /// start null.
    /// </summary>
    public UploadJob()
    {
        Items = new List<ViewpointModel>();
        Comments = new List<Envelope>();
    }
}
