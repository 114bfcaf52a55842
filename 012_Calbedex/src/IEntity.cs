/*
 * Self-referencing constraint: T must be a class implementing IEntity<T> with a parameterless
 * constructor.
 */
using EntityFactory = StateHandlerBase;
internal interface IEntity<T> where T : class, IEntity<T>, new()
{
    void Add(EntityFactory factory);
    void Remove(EntityFactory factory);
}
