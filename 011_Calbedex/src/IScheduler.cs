using System;

/// <summary>
/// Actions are keyed by name; pass the same action instance to Unregister.
/// </summary>
internal interface IScheduler
{
    void Register(string p0, Action p1);

    void Unregister(string p0, Action p1);

    void ClearAll();
}
