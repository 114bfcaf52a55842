/*
 * Converts between two client-side ViewBuildingModel types and local records, in both directions.
 * BimApiClient models map to and from PluginWebBuildingModel, and CadModelClient models map to and
 * from ViewExportSettings. Every method returns null for null input. Nested parts are handed to
 * other mappers, and some optional pieces are skipped when null so the nested mapper never sees
 * them.
 */
using System;
using App.Assets.Columns;

internal static class ViewBuildingModelMapper
{
    /// <summary>
    /// The result is typed as IValueStore, so callers that need the concrete PluginWebBuildingModel
    /// must cast it.
    /// </summary>
    public static IValueStore ToBuildingRecord(this BimApiClient.ViewBuildingModel model)
    {
        if (model == null)
        {
            return null;
        }

        PluginWebBuildingModel record = new PluginWebBuildingModel();
        record.SetNumber(model.Id);
        record.SetModelExternalId(model.ModelExternalId);
        record.FileName = model.FileName;
        record.SetTimestamp(model.UploadDate);
        record.SetPackagePath(model.PackagePath);
        record.SetGeometrySelection(model.GeometrySelection);
        record.SetFileExternalId(model.FileExternalId);
        // The uncommitted model info stays null when the model has none, so the mapper is never
        // handed null here.
        SyncState status = null;
        if (model.UncommittedModelInfo != null)
        {
            status = ModelInfoMapper.ToDto(model.UncommittedModelInfo);
        }

        record.SetUncommittedModelInfo(status);
        record.SetBoundingVolume(model.BoundingVolume);
        record.SetOptionalNumber(model.BuildingId);
        record.SetDrawingInfo(DrawingInfoMappings.ToBasicInfo(model.DrawingInfo));
        return record;
    }

    public static IValueStore ToBuildingRecord(this CadModelClient.ViewBuildingModel model)
    {
        if (model == null)
        {
            return null;
        }

        ViewExportSettings settings = new ViewExportSettings();
        settings.SetNumber(model.ID);
        // The model's ExternalID is stored through SetNote, and ToApiBuildingModel reads it back
        // with GetNote, so these two calls must stay paired.
        settings.SetNote(model.ExternalID);
        settings.FileName = model.FileName;
        // A missing upload date becomes DateTime.MinValue. The reverse mapping then sends that
        // back as a non-null date, so a null date does not survive a round trip.
        settings.SetTimestamp(model.UploadedDate ?? DateTime.MinValue);
        settings.Surroundings = model.Surroundings;
        // The non-nullable BuildingID is wrapped, so settings built here always carry a building
        // number.
        settings.SetOptionalNumber(new int?(model.BuildingID));
        settings.Name = model.Name;
        DocumentInfo layout;
        if (model.MainUpload == null)
        {
            layout = null;
        }
        else
        {
            layout = ViewFragmentMapper.ToFragmentDetails(model.MainUpload);
        }

        settings.SetLayout(layout);
        settings.SetOwner(FileTypeExtensions.ToModelFileType(model.FileType));
        return settings;
    }

    public static BimApiClient.ViewBuildingModel ToViewBuildingModel(this PluginWebBuildingModel record)
    {
        if (record == null)
        {
            return null;
        }

        BimApiClient.ViewBuildingModel model = new BimApiClient.ViewBuildingModel();
        model.Id = record.GetNumber();
        model.ModelExternalId = record.GetModelExternalId();
        model.FileName = record.FileName;
        model.UploadDate = record.GetTimestamp();
        model.PackagePath = record.GetPackagePath();
        model.GeometrySelection = record.GetGeometrySelection();
        model.FileExternalId = record.GetFileExternalId();
        // Unlike the forward mapping, there is no null check here, so ToPendingModelInfo receives
        // whatever the record holds, null included.
        model.UncommittedModelInfo = ModelInfoMapper.ToPendingModelInfo(record.GetUncommittedModelInfo());
        model.BoundingVolume = record.GetBoundingVolume();
        model.BuildingId = record.GetOptionalNumber();
        model.DrawingInfo = DrawingInfoMappings.FromBasicInfo(record.GetDrawingInfo());
        return model;
    }

    public static CadModelClient.ViewBuildingModel ToApiBuildingModel(this ViewExportSettings settings)
    {
        if (settings == null)
        {
            return null;
        }

        CadModelClient.ViewBuildingModel model = new CadModelClient.ViewBuildingModel()
        {
            ID = settings.GetNumber(),
            ExternalID = settings.GetNote(),
            FileName = settings.FileName,
            UploadedDate = new DateTime?(settings.GetTimestamp()),
            Surroundings = settings.Surroundings
        };
        // An absent optional number becomes 0. For example, settings with no building number
        // produce BuildingID 0, which reads back as 0 rather than null.
        model.BuildingID = settings.GetOptionalNumber().GetValueOrDefault();
        model.Name = settings.Name;
        DocumentInfo layout = settings.GetLayout();
        CadModelClient.ViewFragment fragment = null;
        // Without a layout, MainUpload stays null, mirroring the null check on MainUpload in the
        // forward mapping.
        if (layout != null)
        {
            fragment = ViewFragmentMapper.ToViewFragment(layout);
        }

        model.MainUpload = fragment;
        model.FileType = FileTypeExtensions.ToApiFileType(settings.GetOwner());
        return model;
    }
}
