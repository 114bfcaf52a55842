/*
 * Self-typed mapper contract: attach to and detach from a ServiceLocator.
 */
#region Interfaces
internal interface IEntityMapper<T> where T : class, IEntityMapper<T>, new()
{
    void Attach(ServiceLocator locator);
    void Detach(ServiceLocator locator);
}
#endregion
