/// <summary>
/// Gives access to the state holder through one getter.
/// </summary>
internal interface IStateProvider
{
    IStateHolder GetStateHolder();
}
