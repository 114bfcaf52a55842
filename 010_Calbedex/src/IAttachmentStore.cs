/*
 * Attaches one or many file paths to a CollectionContext owner, and checks whether a path is
 * already attached.
 */
using AttachmentOwner = CollectionContext;
using System.Collections.Generic;

internal interface IAttachmentStore
{
    void AddAttachment(AttachmentOwner owner, string path);
    void AddAttachments(AttachmentOwner owner, IEnumerable<string> paths);
    bool HasAttachment(string path);
}
