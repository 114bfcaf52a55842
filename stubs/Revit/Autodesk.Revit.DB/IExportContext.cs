// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>Receives the nodes of a model walk (CustomExporter).</summary>
public interface IExportContext
{
    bool Start();

    void Finish();

    bool IsCanceled();

    RenderNodeAction OnViewBegin(ViewNode node);

    void OnViewEnd(ElementId elementId);

    RenderNodeAction OnElementBegin(ElementId elementId);

    void OnElementEnd(ElementId elementId);

    RenderNodeAction OnInstanceBegin(InstanceNode node);

    void OnInstanceEnd(InstanceNode node);

    RenderNodeAction OnLinkBegin(LinkNode node);

    void OnLinkEnd(LinkNode node);

    RenderNodeAction OnFaceBegin(FaceNode node);

    void OnFaceEnd(FaceNode node);

    void OnRPC(RPCNode node);

    void OnLight(LightNode node);

    void OnMaterial(MaterialNode node);

    void OnPolymesh(PolymeshTopology node);
}
}
