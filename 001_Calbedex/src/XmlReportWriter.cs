/*
 * Collects report XML: the context's XML becomes the root of a UTF-16 document, and each published
 * node is appended beneath that root.
 */
using System;
using System.Xml.Linq;

internal sealed class XmlReportWriter : IScriptRunner
{
    private readonly XDocument document = new XDocument(new XDeclaration("1.0",
        "utf-16",
        "true"));

    private XElement root;

    public XmlReportWriter(ReportContext context)
    {
        root = context.ToXml();
        GetReportDocument().Add(root);
    }

    public XDocument GetReportDocument() => document;

    public void Publish(ElementNode node) =>
        root.Add(node.ToXml());

    /// <summary>
    /// Notifications are not supported and always throw.
    /// </summary>
    public void Notify(string message) =>
        throw new NotSupportedException();
}
