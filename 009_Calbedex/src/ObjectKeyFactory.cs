/*
 * Derives a deterministic Identifier from a name and id: both are formatted into one string,
 * MD5-hashed as UTF-8, and the 16-byte digest becomes a Guid.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal sealed class ObjectKeyFactory : IDocumentLookup
{
    public Identifier FindDocument(string name, long id)
    {
        string format = StringTable.kjf(1874124297);
        return new Identifier(CreateGuid(string.Format(format, id, name)));
    }

    private static Guid CreateGuid(string value)
    {
        using (MD5 md5 = MD5.Create())
        {
            return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }
    }
}
