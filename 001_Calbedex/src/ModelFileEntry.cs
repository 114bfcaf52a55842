/// <summary>
/// One model file entry: name, size in MB, index, revision, level range and X and Y offsets.
/// </summary>
internal sealed class ModelFileEntry
{
    public string FileName;
    public double SizeMb;
    public int Index;
    public int RevisionNumber;
    public int StartLevel;
    public int EndLevel;
    public double OffsetX;
    public double OffsetY;
}
