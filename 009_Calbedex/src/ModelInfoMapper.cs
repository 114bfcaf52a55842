/*
 * Converts a ModelDescriptor into an Attachment, copying fields one to one through the
 * attachment's setters and filling defaults where nullable values are absent.
 */
using System.Collections.Generic;

internal static class ModelInfoMapper
{
    internal static Attachment ToModelInfo(this SolteNex.ModelDescriptor descriptor)
    {
        if (descriptor == null)
        {
            return null;
        }

        Attachment attachment = new Attachment();
        // A missing MasterID becomes the default of its underlying type before the cast.
        attachment.SetMasterId((Identifier2)descriptor.MasterID.GetValueOrDefault());
        attachment.SetExternalId(descriptor.ExternalID);
        // A missing FolderID is stored as -1.
        attachment.SetFolderId(descriptor.FolderID.GetValueOrDefault(-1L));
        attachment.SetBuildingModelId(descriptor.BuildingModelID);
        attachment.SetBuildingModelBaseId(descriptor.BuildingModelBaseID);
        attachment.SetDrawingExternalId(descriptor.DrawingExternalID);
        attachment.SetBuildingModelExternalId(descriptor.BuildingModelExternalID);
        attachment.SetName(descriptor.Name);
        attachment.SetVersion(descriptor.Version);
        attachment.SetPath(descriptor.Path);

        // A null metadata list stays null; otherwise each entry is converted by ToWireValue into a
        // new list.
        List<IFileInfo> metadata = descriptor.Metadata?.ConvertAll<IFileInfo>(ValueConverters.ToWireValue);
        attachment.SetMetadata(metadata);
        return attachment;
    }
}
