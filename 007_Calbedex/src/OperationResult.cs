/// <summary>
/// Base result with a success flag and a message. Both start as false and null until set.
/// </summary>
public class OperationResult : FileOperationResult
{
    private bool _success;

    private string _message;

    public bool Success
    {
        get
        {
            return _success;
        }

        set
        {
            _success = value;
        }
    }

    public string Message
    {
        get
        {
            return _message;
        }

        set
        {
            _message = value;
        }
    }
}
