/// <summary>
/// Four ways to obtain a value, resolved, fallback, alternate and default, each returning an
/// OperationResult2.
/// </summary>
internal interface ICredentialSource { OperationResult2 ResolveValue(); OperationResult2 GetFallbackValue(); OperationResult2 GetAlternateValue(); OperationResult2 GetDefaultValue(); }
