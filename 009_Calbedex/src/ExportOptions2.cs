using System;
using System.IO;

public sealed class ExportOptions2
{
    //   Title
    private string title;
    //   Enabled flag
    private bool enabled;
    //   Maximum size
    private long ?maxSize;
    //   Note
    private string note;
    //   Get title
    //----------------------------------------------------------------------
    public string GetTitle()
    {
        ExportOptions2 self = this;
        return self.title;
    }
    //   Set title
    //----------------------------------------------------------------------
    public void SetTitle(string n) { title = n; }

    //   Get enabled flag
    //----------------------------------------------------------------------
    public bool IsEnabled()
    {
        ExportOptions2 self = this;
        return self.enabled;
    }
    //   Set enabled flag
    //----------------------------------------------------------------------
    public void SetEnabled(bool n) { enabled = n; }

    //   Get maximum size
    //----------------------------------------------------------------------
    public long ?GetMaxSize()
    {
        ExportOptions2 self = this;
        return self.maxSize;
    }
    //   Set maximum size
    //----------------------------------------------------------------------
    public void SetMaxSize(long ?n) { maxSize = n; }

    //   Get note
    //----------------------------------------------------------------------
    public string GetNote()
    {
        ExportOptions2 self = this;
        return self.note;
    }
    //   Set note
    //----------------------------------------------------------------------
    public void SetNote(string n) { note = n; }
}
