/*
 * Supplies a read-only text property for drawings that is shown only when the upload model holds
 * project details. ApplyProperties copies each file's project-details description into the
 * property, edits are always refused, and GetFileValue reads the stored text back.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class TextPropertyHandler : PluginPropertyHandler
{
    public override string GetHandlerName() => MessageFactory.TextPropertyName.GetText();

    public override EntityId GetDefinitionId() => (EntityId)(-992L);

    /// <summary>
    /// Available only when at least one project details entry exists.
    /// </summary>
    public override bool IsAvailable(UploadControllerBase host) => host.GetUploadModel().GetProjectDetailsList().Count > 0;


    public override int GetColumnWidth() => 100;

    public override int GetSortPriority() => 15;

    public override bool CanSort() => true;

    public override FieldType GetDataKind() => FieldType.Text;
    /// <summary>
    /// Each call builds a new property with no value, and ApplyProperties fills TextValue later.
    /// </summary>
    public override PluginWeb_Property CreateProperty() => new PluginWeb_Property()
    {
        PropertyName = GetHandlerName(),
        RequiredForAssetTypes = GetAssetTypes(),
        PropertyDefinitionMasterID = GetDefinitionId(),
        PropertyType = GetDataKind(),
        TextValue = null,
        DropdownValue = null
    };

    /// <summary>
    /// The reason text is formatted from the current CAD program's name.
    /// </summary>
    public override string GetNonEditableReason() => MessageFactory.FromStringSlotTwelve(CadSessionState.GetCadProgram().ToString()).GetText();
    public override List<ViewFileType> GetAssetTypes() => new List<ViewFileType>() { ViewFileType.Drawing };
    public override bool IsHiddenForFolders(List<PluginWeb_Folder> folders, PluginWeb_File extractedXapiCad) => false;

    /// <summary>
    /// Always refuses with an empty message, so TrySetTextValue below always takes its error
    /// branch.
    /// </summary>
    public override bool CheckEditable(UploadControllerBase host, PluginWeb_File extractedXapiCad, out string vagErrorListItem)
    {
        vagErrorListItem = string.Empty;
        return false;
    }


    public override bool ValidateFiles(UploadControllerBase host, List<PluginWeb_File> talliedXapiFiles) => true;


    public override void ApplyProperties(UploadControllerBase host, List<PluginWeb_File> talliedXapiFiles)
    {
        foreach (var extractedXapiCad in talliedXapiFiles)
        {

            var matchedXapiProperty = FindProperty(extractedXapiCad);
            if (matchedXapiProperty == null)
                continue;

            // Details are matched by the file's native GUID; when none match, a message naming the
            // file is logged and the value becomes null.
            ProjectDetails details = host.GetUploadModel().FindProjectDetails(extractedXapiCad.NativeFileGuid);
            Logger.LogIfNull(details, string.Concat(ResourceStringLoader.LookupString(1372577208), extractedXapiCad.NativeCadName));
            matchedXapiProperty.TextValue = details?.Description;
        }
    }


    override protected bool TrySetTextValue(UploadControllerBase host, PluginWeb_File extractedXapiCad, PluginWeb_Property matchedXapiProperty, object newValue, ref string vagErrorListItem)
    {

        // The message returned through nmc is not used; the error text is assembled below from
        // resources and the file's CAD name.
        bool isEditable = CheckEditable(host, extractedXapiCad, out string nmc);
        if (isEditable)
        {
            matchedXapiProperty.TextValue = System.Convert.ToString(newValue);
            return true;
        }
        else
        { 
            vagErrorListItem = string.Concat(ResourceStringLoader.LookupString(1372559679), extractedXapiCad.NativeCadName, ResourceStringLoader.LookupString(1372577134));
            return false;
        }
    }


    /// <summary>
    /// Returns an empty string when the file has no such property.
    /// </summary>
    override public string GetFileValue(PluginWeb_File xapiCad)
    {
        var test = FindProperty(xapiCad);
        if (test != null)
        {
            return test.TextValue;
        }
        else
        {
            return string.Empty;
        }
    }

}
