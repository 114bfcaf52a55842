/*
 * Provides the upload plugin's bottom-left gear button and its command, which runs the commands
 * for a LevelCreationUploader's render options and registers the resulting context.
 * ValidateUploadFiles fires that same command by its button id only when every upload file is
 * Revit, the import produced messages, and the target's item list has no primary item with an
 * amount and no secondary items. BuildUploadItems turns chosen, matched levels into annotations
 * plus a level-id-to-guid map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
internal sealed class UploadPlugin:PluginBase {
public override void Execute(UploadPluginBase dataCtx, List<string> INClist){
LevelCreationUploader win = new LevelCreationUploader(dataCtx,INClist);RenderOptions childWin = win.GetRenderOptions();
// The render options from the uploader drive the commands; the context they return is then
// registered on the same registry.
IPluginContext context = dataCtx.GetCommandRegistry().RunCommands<RenderOptions>(childWin);
dataCtx.GetCommandRegistry().RegisterContext(context);
}
public override PluginWeb_CustomButton GetButton()
{
	PluginWeb_CustomButton WebButton = new PluginWeb_CustomButton();
	// This id is what ValidateUploadFiles passes to TryRunCommand to trigger this button.
	WebButton.Id = "411ED3CE5AEC4C879479C35FADBC5CBC";
	WebButton.Icon = "gear";
	WebButton.Name =MessageCatalog.MessageTemplate020.Render();
	WebButton.Placement = ButtonPlacement.BottomLeft;
	WebButton.SortPriority = 1;
return WebButton;
}
public static void ValidateUploadFiles(UploadPluginBase pdTool){
if(pdTool.UploadModel().Files.Exists(e => e.BoxData.Version != "Revit"))return;
if(EnumHelpers.IsEmptyOrNull<ViewOptions2>(pdTool.GetImportResult().GetMessages()))return;
var version = pdTool.GetSession().GetToolbar().GetDocument().GetItemList(pdTool.UploadModel().Target.FirstStamp, null);
// A null result at any step counts as no items.
bool cij = version?.GetPrimaryItems()?.Any(e=>e.GetAmount().HasValue)??false;
bool dtt = version?.GetSecondaryItems()?.Any()??false;
if(cij||dtt)return;
List<string> data = [];
pdTool.TryRunCommand("411ED3CE5AEC4C879479C35FADBC5CBC",data);
}
public static List<Annotation> BuildUploadItems(UploadSession pagedModel,ImportResult folder,out Dictionary<long,string> tmap){
var revitFiles = LevelCreationUploader.GetSortedLevels(pagedModel);List<Annotation> files = [];tmap = [];
if(!revitFiles.Any()) return files;
var dtmm = pagedModel.SelectedFiles.Where(f=>f.IsModel()).ToList();
foreach(var revitFile in revitFiles) {
// Only levels chosen for export whose first tag matches a selected model's native file guid are used.
if(!revitFile.GetIsChosenForExport() ||dtmm.All(db=>db.NativeFileGuid != revitFile.Tags.FirstOrDefault()))continue;
// One annotation per level guid; repeats only update tmap.
if(!files.Exists(hg=>hg.GetExternalId() == revitFile.Guid)){
	Annotation item = new Annotation();item.SetExternalId(revitFile.Guid);
	item.SetName(revitFile.Name);item.SetElevation(revitFile.GetElevation());item.SetHasThreeD(true);item.SetUserType(LevelKind.Model);files.Add(item);}
// Keyed by level id, so a later file with the same level id replaces an earlier guid.
tmap[revitFile.GetLevelId()] = revitFile.Guid;}return files;}}
