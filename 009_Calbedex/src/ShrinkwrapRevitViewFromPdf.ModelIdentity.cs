/*
 * Mutable record of a model's file id, native id, name, discipline id, hash and linked model
 * guids.
 */
using System;
using System.Collections.Generic;

internal sealed class ModelIdentity
{
    Identifier _fileId;
    String _nativeId;
    String _name;
    Int64 _disciplineId;
    String _hash;
    /// <summary>
    /// Starts as an empty list, but the setter accepts any list, including null.
    /// </summary>
    List<String> _linkedModelGuids = new List<String>();

    public ModelIdentity() { }

    public Identifier FileId
    {
        get { return _fileId; }
        set { _fileId = value; }
    }

    public String NativeId
    {
        get { return _nativeId; }
        set { _nativeId = value; }
    }

    public String Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public Int64 DisciplineId
    {
        get { return _disciplineId; }
        set { _disciplineId = value; }
    }

    public String Hash
    {
        get { return _hash; }
        set { _hash = value; }
    }

    public List<String> LinkedModelGuids
    {
        get { return _linkedModelGuids; }
        set { _linkedModelGuids = value; }
    }

    ///<Summary>
    /// Returns a boolean indicating whether a file id, a name and a hash are set.
    ///</Summary>
    public Boolean IsComplete()
    {
        // FileId counts through its ToString text; Name and Hash must be neither null nor empty.
        // Native id, discipline id and linked guids play no part.
        return !String.IsNullOrEmpty(FileId.ToString()) && !String.IsNullOrEmpty(Name) && !String.IsNullOrEmpty(Hash);
    }
}
