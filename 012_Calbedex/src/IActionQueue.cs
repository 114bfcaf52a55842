/*
 * Collects Action callbacks under string keys; Flush is the only member that takes neither a key
 * nor an action.
 */
using System;
internal interface IActionQueue
{
    void Enqueue(string key, Action action);
    void EnqueueOnce(string key, Action action);
    void Flush();
}
