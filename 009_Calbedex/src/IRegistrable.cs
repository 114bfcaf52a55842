internal interface IRegistrable<T> where T: class, IRegistrable<T>, new()
{
    void Attach(ComponentStore store);
    void Detach(ComponentStore store);
}
