/// <summary>
/// Deployment environments; a zero value is None rather than any real environment.
/// </summary>
public enum Environment2
{
    None = 0,
    Prod = 1,
    Dev = 2,
    Local = 3,
    LocalDev = 4,
    LocalProd = 5,
    DevSds = 6,
    Stage = 7,
    Regression = 8,
    Hotfix = 9
}
