using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using Box.FileSelection;

public class UploadClient2 : ApiClientBase
{
    protected int formatVersion = 1;

    public UploadClient2(String baseUrl) : base(baseUrl, false)
    {
    }

    protected ApiClientBase.HttpRequest CreateRequest(String path)
    {
        return new ApiClientBase.HttpRequest(path, formatVersion);
    }

    public void SendFormField(String fileId, String applicationHandle)
    {
        Execute(CreateRequest(StringTable.Get(1859495806))
            .AddParameter(StringTable.Get(1859495778), fileId)
            .AddParameter(StringTable.Get(1859495825), applicationHandle));
    }

    public void SendFile(byte[] data, String applicationHandle, String fileId, String label)
    {
        Execute(CreateRequest(StringTable.Get(1859495808))
            .AddBody<byte[]>(StringTable.Get(1859495862), data)
            .AddParameter(StringTable.Get(1859495825), applicationHandle)
            .AddParameter(StringTable.Get(1859495778), fileId)
            .AddParameter(StringTable.Get(1859495845), label));
    }

    public void SendFileWithOffsets(byte[] data, String applicationHandle, String fileId, long offset, long length)
    {
        Execute(CreateRequest(StringTable.Get(1859495892))
            .AddBody<byte[]>(StringTable.Get(1859495862), data)
            .AddParameter(StringTable.Get(1859495825), applicationHandle)
            .AddParameter(StringTable.Get(1859495778), fileId)
            .AddParameter<long>(StringTable.Get(1859495877), offset)
            .AddParameter<long>(StringTable.Get(1859495930), length));
    }

    public void SendFileWithOffsetsAndLabel(byte[] data, String applicationHandle, String fileId, long offset, long length, String label)
    {
        Execute(CreateRequest(StringTable.Get(1859495914))
            .AddBody<byte[]>(StringTable.Get(1859495862), data)
            .AddParameter(StringTable.Get(1859495825), applicationHandle)
            .AddParameter(StringTable.Get(1859495778), fileId)
            .AddParameter<long>(StringTable.Get(1859495877), offset)
            .AddParameter<long>(StringTable.Get(1859495930), length)
            .AddParameter(StringTable.Get(1859495845), label));
    }
}

internal sealed partial class ActionGuard
{
    public static void ThrowIfCancelled(String action)
    {
        if (MessageService.Show(Logger.Log(StringTable.Get(1859498520) + action + StringTable.Get(1859498556), null).Message, StringTable.Get(1859498630), DialogButtons.OKCancel, MessageIcon.Exclamation).GetValueOrDefault() == DialogResult.Cancel)
        {
            throw new UserCancelledException(StringTable.Get(1859498520) + action + StringTable.Get(1859498662));
        }
    }

    public static T RunOrFallback<T>(Func<T> action, T fallback)
    {
        T result;
        try
        {
            result = action();
        }
        catch (Exception ex)
        {
            Logger.Error(ex.Message, ex);
            result = fallback;
        }
        return result;
    }
}

internal sealed class ExportItem : ExportItemBase
{
    private String displayLabel;
    private bool surroundings;

    public static ExportItem FromDocument(DocumentSource source)
    {
        Validator.NotNull<ValidationTarget>(source.GetSettings(), StringTable.Get(1859460993), StringTable.Get(1859461042));
        ExportItem item = new ExportItem();
        item.SetSourceId(source.GetSourceId());
        item.SetSourceKey(source.GetSourceKey());
        item.Title = source.FileName;
        item.SetCompanyId(source.GetSettings().GetCompanyId());
        item.SetCompanyName(source.GetSettings().GetCompanyName());
        item.SetProjectId(source.GetSettings().GetProjectId());
        item.SetProjectName(source.GetSettings().GetProjectName());
        item.SetDisplayLabel(source.GetSettings().GetLabel());
        item.Surroundings = source.Surroundings;
        item.SetFileName(source.FileName);
        return item;
    }

    public static ExportItem FromItem(ItemSource source)
    {
        ExportItem item = new ExportItem();
        item.SetSourceId(source.GetSourceId());
        item.SetSourceKey(source.GetSourceKey());
        item.Title = source.FileName;
        item.SetCompanyId(source.GetCompanyId());
        item.SetCompanyName(source.GetCompanyName());
        item.SetProjectId(source.GetProjectId());
        item.SetProjectName(source.GetProjectName());
        item.SetDisplayLabel(source.GetLabel());
        item.SetFileName(source.FileName);
        item.NameFormatIndex = NameFormats.GetIndex(source.GetProjectId());
        return item;
    }

    public String GetDisplayLabel()
    {
        return displayLabel;
    }

    public void SetDisplayLabel(String value)
    {
        displayLabel = value;
    }

    public bool Surroundings
    {
        get
        {
            return surroundings;
        }
        set
        {
            surroundings = value;
        }
    }
}

internal sealed class CadBoxClient
{
    public Calbedex.Plugins.Core.RPC.CAD_BoxUploadData UploadBox(CadClient client, int[] ids, List<Calbedex.Plugins.Core.RPC.KeyValueStringString> parameters, String path, int? limit, int page)
    {
        return GetUploadData(client, parameters, path, limit, page);
    }

    public List<Calbedex.Plugins.Core.RPC.CAD_BoxFile> ListBoxFiles(CadClient client, List<Calbedex.Plugins.Core.RPC.KeyValueStringString> parameters, String path, int? limit, int page)
    {
        return FetchBoxFiles(client, parameters, path, limit, page);
    }

    private Calbedex.Plugins.Core.RPC.CAD_BoxUploadData GetUploadData(CadClient client, List<Calbedex.Plugins.Core.RPC.KeyValueStringString> parameters, String path, int? limit, int page)
    {
        return client.GetBoxUploadData(parameters, path, limit, page);
    }

    public List<Calbedex.Plugins.Core.RPC.CAD_BoxFile> FetchBoxFiles(CadClient client, List<Calbedex.Plugins.Core.RPC.KeyValueStringString> parameters, String path, int? limit, int page)
    {
        return client.GetBoxFiles(parameters, path, limit, page);
    }
}

internal static class BuildingModelMapper
{
    public static BuildingModelInfo ToBuildingModel(this BuildingModelClient.BuildingModelSelection selection)
    {
        if (selection == null)
            return null;
        BuildingModelInfo info = new BuildingModelInfo();
        info.SetBuildingModelExternalId(selection.BuildingModelExternalId);
        info.SetShowMsgBox(selection.ShowMsgBox);
        info.SetDisplayMessage(selection.DisplayMessage);
        info.Title = selection.Title;
        return info;
    }

    public static BuildingModelClient.BuildingModelSelection ToModelSelection(this BuildingModelInfo info)
    {
        if (info == null)
            return null;
        BuildingModelClient.BuildingModelSelection selection = new BuildingModelClient.BuildingModelSelection();
        selection.BuildingModelExternalId = info.GetBuildingModelExternalId();
        selection.ShowMsgBox = info.GetShowMsgBox();
        selection.DisplayMessage = info.GetDisplayMessage();
        selection.Title = info.Title;
        return selection;
    }
}

public sealed class PluginOptions2 : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    private double dimension;
    private List<String> tags;
    private ExportFormat format;
    private bool includeHidden;
    private bool includeGeometry;
    private bool compressOutput;
    private long maxSizeBytes;

    public double GetDimension()
    {
        return dimension;
    }

    public void SetDimension(double value)
    {
        dimension = value;
    }

    public List<String> Tags
    {
        get
        {
            return tags;
        }
        set
        {
            tags = value;
        }
    }

    public ExportFormat Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }

    public bool GetIncludeHidden()
    {
        return includeHidden;
    }

    public void SetIncludeHidden(bool value)
    {
        includeHidden = value;
    }

    public bool GetIncludeGeometry()
    {
        return includeGeometry;
    }

    public void SetIncludeGeometry(bool value)
    {
        includeGeometry = value;
    }

    public bool GetCompressOutput()
    {
        return compressOutput;
    }

    public void SetCompressOutput(bool value)
    {
        compressOutput = value;
    }

    public long GetMaxSizeBytes()
    {
        return maxSizeBytes;
    }

    public void SetMaxSizeBytes(long value)
    {
        maxSizeBytes = value;
    }
}

[Marker(2)]
[Priority(0)]
internal partial class ScaledElement : ElementBase
{
    private double scale;
    private ElementInfo info;

    internal double GetScale()
    {
        return scale;
    }

    internal void SetScale(double value)
    {
        scale = value;
    }

    public ElementInfo GetInfo()
    {
        return info;
    }

    private void SetInfo(ElementInfo value)
    {
        info = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [Marker(1)]
    internal override ElementBase CloneScaled(ElementVisitor visitor)
    {
        ElementBase clone = new ScaledElement(this);
        (clone as ScaledElement).SetScale(GetScale());
        (clone as ScaledElement).SetInfo(MathUtil.Scale(visitor, 1d / GetScale()));
        Children.Add(clone);
        return clone;
    }

    [IndexerName("Child")]
    [Priority(1)]
    public ScaledElement this[int index]
    {
        [Marker(1)]
        get
        {
            if (index < 0 || index >= Children.Count)
                throw new InvalidOperationException();
            return (ScaledElement)Children[index];
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double GetTotalScale()
    {
        double total = GetInfo() == null ? 0d : MathUtil.Measure(GetInfo());
        foreach (ScaledElement child in Children)
        {
            total += child.GetTotalScale();
        }
        return total;
    }
}
