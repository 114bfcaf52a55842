/*
 * Carries an export result and a message; the constructor also writes the result message onto the
 * target and marks it successful.
 */
using System;

internal sealed class StatusEventArgs : EventArgs
{
    private ExportResult2 _target;
    private string _message;

    public StatusEventArgs(ExportResult2 target, string resultMessage = "", string message = "")
    {
        SetTarget(target);
        SetMessage(message);
        target.Message = resultMessage;
        // Only an exactly empty string leaves Success untouched; null also sets it.
        if (resultMessage != string.Empty)
        {
            target.Success = true;
        }
    }

    public ExportResult2 GetTarget()
    {
        return _target;
    }

    public void SetTarget(ExportResult2 value)
    {
        _target = value;
    }

    public string GetMessage()
    {
        return _message;
    }

    public void SetMessage(string value)
    {
        _message = value;
    }
}
