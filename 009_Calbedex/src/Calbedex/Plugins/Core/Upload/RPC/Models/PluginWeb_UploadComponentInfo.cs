/*
 * Bundles the upload layout, the files to upload and the names of the last uploaded files. Both
 * lists stay null until assigned.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using System.Collections.Generic;

internal class PluginWeb_UploadComponentInfo {
  public PluginWeb_UploadLayout Layout { get; set; }
  public List<PluginWeb_File> UploadFiles { get; set; }
  public List<string> LastUploadedFiles { get; set; }
}
