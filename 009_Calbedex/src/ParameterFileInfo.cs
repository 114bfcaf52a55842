using System;

//----------------------------------------------------------------------------------------------
// file:    ParameterFileInfo.cs
// brief:   Information about a stored file
//----------------------------------------------------------------------------------------------

//==============================================================================================
/// <summary>
/// class   ParameterFileInfo
/// brief   File id, name, checksum, discipline and date of the last update
/// </summary>
//==============================================================================================
internal sealed class ParameterFileInfo
{
    //   File id
    private string fileId;
    //   File name
    private string filename;
    //   Checksum
    private string checkSum;
    //   Discipline id
    private long disciplineId;
    //   Discipline name
    private string disciplineName;
    //   Date of the last update
    private DateTime lastUpdatedDate;

    //   File id
    //----------------------------------------------------------------------
    public string FileId
    {
        // No validation is done; all properties accept any value, including null.
        get { return fileId; }
        set { fileId = value; }
    }

    //   File name
    //----------------------------------------------------------------------
    public string Filename
    {
        get { return filename; }
        set { filename = value; }
    }

    //   Checksum
    //----------------------------------------------------------------------
    public string CheckSum
    {
        get { return checkSum; }
        set { checkSum = value; }
    }

    //   Discipline id
    //----------------------------------------------------------------------
    public long DisciplineId
    {
        // DisciplineId is 0 until it is set.
        get { return disciplineId; }
        set { disciplineId = value; }
    }

    //   Discipline name
    //----------------------------------------------------------------------
    public string DisciplineName
    {
        get { return disciplineName; }
        set { disciplineName = value; }
    }

    //   Date of the last update
    //----------------------------------------------------------------------
    public DateTime LastUpdatedDate
    {
        // DateTime defaults to DateTime.MinValue until it is set.
        get { return lastUpdatedDate; }
        set { lastUpdatedDate = value; }
    }
}
