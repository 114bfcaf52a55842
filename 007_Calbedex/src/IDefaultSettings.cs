/// <summary>
/// Three loaders, for summary, details and history, each returning OperationResult2.
/// </summary>
internal interface IDefaultSettings { OperationResult2 LoadSummary(); OperationResult2 LoadDetails(); OperationResult2 LoadHistory(); }
