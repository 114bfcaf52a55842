/*
 * Groups an upload layout, a list of files to upload and a list of strings for the last uploaded
 * files into one object. All three start null until set, unlike the layout's own lists, which
 * start empty.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
  internal class PluginWeb_UploadComponentInfo
  {
    private PluginWeb_UploadLayout layout;
    private List<PluginWeb_File> uploadFiles;
    private List<string> lastUploadedFiles;

    public PluginWeb_UploadLayout Layout
    {
      get
      {
        return this.layout;
      }
      set => this.layout = value;
    }

    public List<PluginWeb_File> UploadFiles
    {
      get
      {
        return this.uploadFiles;
      }
      set => this.uploadFiles = value;
    }

    public List<string> LastUploadedFiles
    {
      get
      {
        return this.lastUploadedFiles;
      }
      set => this.lastUploadedFiles = value;
    }
  }
}
