/*
 * Plain data holders for comment drafts and viewpoints, each a sealed class of public fields with
 * no behaviour. A draft carries a location and attached model records. A viewpoint carries
 * clipping, component, colouring and hidden-component lists, plus either a camera or explicit
 * origin, target and up vectors. File content travels as byte arrays with name and type strings.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.RPC;

internal sealed class BoxCommentDraft
{
    public string Id;
    public string Name;
    public string Path;
    public string Label;
    public BoxCommentLocationModel Location;
    public List<ModelRecord> Attachments;
    public string Note;
}

internal sealed class FileBundle
{
    public List<AttachmentEntry> Entries;
    public byte[] Content;
    public string FileName;
    public string ContentType;
}

internal sealed class CommentViewpoint
{
    public string Title;
    public FileBundle Bundle;
    public List<ClippingPlane> ClippingPlanes;
    public List<Component> Components;
    public List<Coloring> Colorings;
    public List<Component> HiddenComponents;
    public bool IsVisible;
    public CameraInfo Camera;
}

internal sealed class ViewpointRecord
{
    public string Title;
    /// <summary>
    /// Unlike CommentViewpoint, the image here is a ViewpointImage, which adds an image-type enum
    /// beside the raw bytes.
    /// </summary>
    public ViewpointImage Bundle;
    public Vector3D Origin;
    public Vector3D Target;
    public Vector3D Up;
    public double FieldOfView;
    public List<ClippingPlane> ClippingPlanes;
    public List<Component> Components;
    public List<Coloring> Colorings;
    public List<Component> HiddenComponents;
    public List<string> Tags;
    public ViewpointSettings Settings;
    public bool IsPublished;
}

internal sealed class ViewpointImage
{
    public List<AttachmentEntry> Entries;
    public byte[] Data;
    public LocationImageTypeEnum ImageType;
    public string FileName;
    public string MimeType;
}
