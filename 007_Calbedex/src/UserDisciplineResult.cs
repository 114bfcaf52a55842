/// <summary>
/// Operation result that also carries a ModelRef for the user discipline.
/// </summary>
public sealed class UserDisciplineResult : OperationResult
{
    private ModelRef _userDiscipline;

    public ModelRef UserDiscipline
    {
        get
        {
            return _userDiscipline;
        }

        set
        {
            _userDiscipline = value;
        }
    }
}
