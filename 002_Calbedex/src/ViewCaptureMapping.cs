/*
 * Converts view capture groups in both directions between IndexedName and two group types,
 * sw.ViewCaptureGroup and the client's ViewCaptureGroup. Each conversion copies only the ID and
 * Name. Every method returns null for null input, so conversions can be chained without null
 * checks.
 */
using ExternalViewCaptureGroup = App.Cad.Api.CadModelClient.ViewCaptureGroup;

static class ViewCaptureMapping {
    public
        static IndexedName ToViewCaptureModel(this sw.ViewCaptureGroup a)
    {
        if (a == null)
            return null;
        IndexedName viewCaptureGroup = new IndexedName();
        // The group's ID becomes the IndexedName index through SetIndex.
        viewCaptureGroup.SetIndex(a.ID);
        viewCaptureGroup.Name = a.Name;
        return viewCaptureGroup;
    }

    public
        static IndexedName ToViewCaptureModel(this ExternalViewCaptureGroup a)
    {
        if (a == null)
            return null;
        IndexedName viewCaptureGroup = new IndexedName();
        viewCaptureGroup.SetIndex(a.ID);
        viewCaptureGroup.Name = a.Name;
        return viewCaptureGroup;
    }

    public
        static sw.ViewCaptureGroup ToViewCaptureGroup(this IndexedName a)
    {
        if (a == null)
            return null;
        sw.ViewCaptureGroup viewCaptureGroup = new sw.ViewCaptureGroup();
        // The index goes back into ID, completing the round trip of the two copied fields.
        viewCaptureGroup.ID = a.GetIndex();
        viewCaptureGroup.Name = a.Name;
        return viewCaptureGroup;
    }

    public
        static ExternalViewCaptureGroup ToExternalViewCaptureGroup(this IndexedName a)
    {
        if (a == null)
            return null;
        ExternalViewCaptureGroup viewCaptureGroup = new ExternalViewCaptureGroup();
        viewCaptureGroup.ID = a.GetIndex();
        viewCaptureGroup.Name = a.Name;
        return viewCaptureGroup;
    }
}
