// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class FaceArray : IEnumerable
{
    private readonly List<Face> faces = new List<Face>();

    public int Size => faces.Count;

    public bool IsEmpty => faces.Count == 0;

    public void Append(Face face) => faces.Add(face);

    public IEnumerator GetEnumerator() => faces.GetEnumerator();
}
}
