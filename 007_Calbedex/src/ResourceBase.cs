using System;

/// <summary>
/// Base of the errors that an export step is reported with, picked by the step's exit code.
/// </summary>
internal abstract class ResourceBase : Exception
{
}
