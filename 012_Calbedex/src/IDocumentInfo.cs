/*
 * Document metadata: a nullable, settable version, plus annotations, author, a nullable creation
 * entity ID and the file name.
 */
using System.Collections.Generic;
public interface IDocumentInfo
{
    EntityId? GetVersion();
    void SetVersion(EntityId? version);
    List<IAnnotatedItem> GetAnnotations();
    string GetAuthor();
    EntityId? GetCreatedDate();
    string GetFileName();
}
