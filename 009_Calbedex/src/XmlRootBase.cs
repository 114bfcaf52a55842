/// <summary>
/// Base of the documents that XmlHelper writes and reads as bare XML elements.
/// </summary>
internal abstract class XmlRootBase
{
}
