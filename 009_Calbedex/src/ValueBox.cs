/// <summary>
/// One number handed to IProjectApiService.GetDisciplineNames; ServiceGateway unwraps it with
/// GetValue.
/// </summary>
public sealed class ValueBox
{
    private readonly int value;

    public ValueBox(int value)
    {
        this.value = value;
    }

    public int GetValue()
    {
        return value;
    }
}
