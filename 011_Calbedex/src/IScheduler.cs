/*
 * Registers and unregisters actions under a name, and can clear them all.
 */
using System;

internal interface IScheduler
{
    void Register(string name, Action action);

    void Unregister(string name, Action action);

    void ClearAll();
}
