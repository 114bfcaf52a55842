/// <summary>
/// Mutable record of one task line. It holds title, code, note and unit text, an optional amount
/// that stays null when unset, and the LevelKind it belongs to. Each Get and Set pair reads or
/// writes one field with no checks or conversion.
/// </summary>
public sealed class TaskRecord
{
    private string title;

    private string code;

    private double? amount;

    private string note;

    private string unit;

    private LevelKind ownerRecord;

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    public double? GetAmount()
    {
        return amount;
    }

    public void SetAmount(double? value)
    {
        amount = value;
    }

    public string GetNote()
    {
        return note;
    }

    public void SetNote(string value)
    {
        note = value;
    }

    public string GetUnit()
    {
        return unit;
    }

    public void SetUnit(string value)
    {
        unit = value;
    }

    public LevelKind GetOwnerRecord()
    {
        return ownerRecord;
    }

    public void SetOwnerRecord(LevelKind value)
    {
        ownerRecord = value;
    }
}
