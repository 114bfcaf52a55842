using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CfJsonConverter : System.Text.Json.Serialization.JsonConverter<GuidIdentifier> {
    public override GuidIdentifier Read(ref System.Text.Json.Utf8JsonReader reader, System.Type typeToConvert, System.Text.Json.JsonSerializerOptions options) {
        // Identifiers are expected as JSON strings; text that fails to parse becomes a
        // JsonException.
        string identifierText = reader.GetString();
        if (GuidIdentifier.TryParse(identifierText, out GuidIdentifier result)) {
            return result;
        }
        throw new System.Text.Json.JsonException(ResourceStringLoader.LookupString(1372530711) + identifierText + ResourceStringLoader.LookupString(1372530703));
    }
    public override void Write(System.Text.Json.Utf8JsonWriter writer, GuidIdentifier value, System.Text.Json.JsonSerializerOptions options) {
        writer.WriteStringValue(value.ToString());
    }
}

internal sealed class TriangleMesh {
    public List<int> TriangleIndices = new List<int>();
    public List<Vector32> Vertices = new List<Vector32>();
    public TriangleMesh() {
    }
    public static TriangleMesh FromSurfaces(List<List<Vector32>> surfaces, RenderMode mode, MeshOptions options) {
        TriangleMesh result = TriangleMesh.FromSurfacesCore(surfaces, mode, options);
        return result;
    }
    private static TriangleMesh FromSurfacesCore(List<List<Vector32>> surfaces, RenderMode mode, MeshOptions options) {
        List<int> indicesValue = IndexResolver.ComputeIndexMap(surfaces, mode, options).ToList<int>();
        // Points of all surfaces are flattened in order, so the index map must address this
        // concatenated list.
        List<Vector32> verticesValue = surfaces.SelectMany(surface => surface).ToList<Vector32>();
        return new TriangleMesh { TriangleIndices = indicesValue, Vertices = verticesValue };
    }
    public double CalculateVolume() {
        if (TriangleIndices == null || TriangleIndices.Count == 0 || Vertices == null || Vertices.Count == 0) {
            throw new System.Exception(ResourceStringLoader.LookupString(1372473357));
        }
        // Indices are read three at a time, so a leftover index would have no complete triangle.
        if (TriangleIndices.Count % 3 != 0) {
            throw new System.Exception(ResourceStringLoader.LookupString(1372474338));
        }
        List<double> summValues = new List<double>();
        for (int i = 0; i < TriangleIndices.Count; i += 3) {
            summValues.Add(TriangleSignedVolume(Vertices[TriangleIndices[i]], Vertices[TriangleIndices[i + 1]], Vertices[TriangleIndices[i + 2]]));
        }
        // The sign of the sum follows triangle winding, so Abs makes inward and outward
        // orientation give the same volume.
        double volume = System.Math.Abs(summValues.Sum());
        return volume;
    }
    private double TriangleSignedVolume(Vector32 i, Vector32 j, Vector32 k) {
        // Every triangle's vertices are shifted by the first vertex, so the tetrahedra share that
        // apex instead of the coordinate origin. Because a closed mesh's signed volumes cancel for
        // any apex, this reduces floating-point error when the model sits far from the origin.
        Vector32 origin = Vertices[0];
        i -= origin;
        j -= origin;
        k -= origin;
        double xYZ = k.X * j.Y * i.Z;
        double xyZ = j.X * k.Y * i.Z;
        double xYz = k.X * i.Y * j.Z;
        double xyz2 = i.X * k.Y * j.Z;
        double xyZ2 = j.X * i.Y * k.Z;
        double xYZ2 = i.X * j.Y * k.Z;
        // This is one sixth of the determinant of [i; j; k], the signed volume of the tetrahedron
        // with the shifted apex. For i=(1,0,0), j=(0,1,0), k=(0,0,1) only xYZ2 is nonzero, giving
        // 1/6.
        return .16666666666666666 * (-xYZ + xyZ + xYz - xyz2 - xyZ2 + xYZ2);
    }
}
