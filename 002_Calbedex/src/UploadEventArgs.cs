/*
 * Event data carrying an upload result and a file name. The constructor writes serverId onto the
 * passed result and sets its isServerIDSet flag unless serverId is the empty string, which is the
 * default.
 */
using System;

internal sealed class UploadEventArgs : EventArgs {
  private UploadResult _link;
  private string _fileName;
  public UploadEventArgs(UploadResult link, string serverId = "", string fileName = "") {
    this.SetOwner(link);
    this.FileName = fileName;
    link.ServerId = serverId;
    if (serverId != string.Empty) {
      link.isServerIDSet = true;
    }
  }
  public UploadResult GetOwner() {
    return this._link;
  }
  public void SetOwner(UploadResult link) {
    this._link = link;
  }
  public string FileName {
    get {
      return _fileName;
    }
    set {
      _fileName = value;
    }
  }
}
