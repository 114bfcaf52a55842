/*
 * Holds one page list and two tag lists behind plain getters and setters; each getter returns null
 * until its setter runs.
 */
using System.Collections.Generic;

public sealed class PageStore
{
    private List<Page> pages;
    private List<Tag> extras;
    private List<Tag> archive;

    public List<Page> GetPages()
    {
        return this.pages;
    }

    public void SetPages(List<Page> pages)
    {
        // Keeps the caller's list itself, not a copy.
        this.pages = pages;
    }

    public List<Tag> GetExtras()
    {
        return this.extras;
    }

    public void SetExtras(List<Tag> extras)
    {
        this.extras = extras;
    }

    public List<Tag> GetArchive()
    {
        return this.archive;
    }

    public void SetArchive(List<Tag> archive)
    {
        this.archive = archive;
    }
}
