/*
 * Builds a ViewSize from an upload at construction, copying the upload's file name and native file
 * GUID into its options and setting width, height and depth from values read through ety().itx().
 * It also keeps the upload's room-level mappings. PublishMapping later fills tjb, which
 * construction leaves null.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

internal sealed class RoomLevelMappingCommand : ItemDetails
{
    private readonly ViewSize _mapping;

    private readonly List<RoomLevelMapping> _roomLevelMappings;

    public RoomLevelMappingCommand(WebFileUpload upload, ExportPackage package) : base(upload, package)
    {
        ViewSize mapping = new ViewSize();
        // tjb starts null and is set only by PublishMapping, so it stays null until that method
        // runs.
        LocalUploadInfo options = new LocalUploadInfo { tjb = null, FileName = upload.FileName, tjc = upload.GetNativeFileGuid() };
        options.jpt(ety().itx().thc);
        options.jpv(ety().itx().thd);
        options.jpx(ety().itx().thb);
        mapping.Options = options;
        mapping.SetWidth(ety().itx().thf);
        mapping.SetHeight(ety().itx().the);
        mapping.SetDepth(ety().itx().thg);
        _mapping = mapping;
        _roomLevelMappings = upload.GetRoomLevelMappings();
    }

    public ViewSize Mapping
    {
        get
        {
            return _mapping;
        }
    }

    public List<RoomLevelMapping> RoomLevelMappings
    {
        get
        {
            return _roomLevelMappings;
        }
    }

    public void PublishMapping()
    {
        // Options is checked before tjb is written through it.
        ArgumentGuard.RequireNotNull<LocalUploadInfo>(Mapping.Options, StringResolver.Resolve(539616624), StringResolver.Resolve(539622133));
        Mapping.Options.tjb = ety().itx().thh;
    }
}
