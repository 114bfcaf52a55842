using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;

public sealed class ExportRequest {
    private long position;
    private long total;
    private string fileName;
    private bool isComplete;
    private System.Collections.Generic.List<MetadataEntry> files;

    public long GetPosition() => position;
    public void SetPosition(long value) { position = value; }
    public long GetTotal() => total;
    public void SetTotal(long value) { total = value; }
    public string GetFileName() => fileName;
    public void SetFileName(string value) { fileName = value; }
    public bool GetIsComplete() => isComplete;
    public void SetIsComplete(bool value) { isComplete = value; }
    public System.Collections.Generic.List<MetadataEntry> GetFiles() => files;
    public void SetFiles(System.Collections.Generic.List<MetadataEntry> value) { files = value; }
}
