/*
 * Builds a model from named points, meshes, surfaces and polygons, some with 2D hole rings and a
 * height, and reports its scale, unit, properties, bounds and origin. The using aliases rename
 * LabelPair, StringTuple and ItemSlotHolder as point, vertex and triangle types, and Vector2 as
 * Point2.
 */
using ModelPoint = LabelPair;
using ModelVertex = StringTuple;
using ModelTriangle = ItemSlotHolder;
using Point2 = Vector2;
using System.Collections.Generic;

public interface IModelBuilder
{
    double GetScale();
    string GetUnit();
    Dictionary<string, object> GetProperties();
    ModelPoint CreatePoint(string name, double value);
    ModelPoint AddPoint(string name, double value);
    /// <summary>
    /// The three offsets are passed per mesh, separately for X, Y and Z.
    /// </summary>
    void AddMesh(string name, List<ModelPoint> points, List<ModelVertex> vertices, List<ModelTriangle> triangles, double offsetX, double offsetY, double offsetZ);
    void AddMeshWithHoles(string name, List<ModelPoint> points, List<ModelVertex> vertices, List<List<Point2>> holes, double height);
    void AddSurface(string name, List<ModelVertex> vertices, List<ModelTriangle> triangles);
    void AddSurfaceWithHoles(string name, List<ModelVertex> vertices, List<List<Point2>> holes, double height);
    void AddPolygon(string name, List<ModelVertex> vertices, List<List<Point2>> holes);
    AreaMode GetBounds();
    AreaMode GetOrigin();
    void SetName(string name);
}
