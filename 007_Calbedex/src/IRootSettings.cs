/// <summary>
/// Creates the output path and reports the outcome as OperationResult2.
/// </summary>
internal interface IRootSettings { OperationResult2 CreateOutputPath(); }
