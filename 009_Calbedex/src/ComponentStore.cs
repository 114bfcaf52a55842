internal abstract class ComponentStore
{
    public abstract void Subscribe<T>(IValueHolder holder) where T: class, IRegistrable<T>, new();
    public abstract T GetValue<T>() where T: class, IRegistrable<T>, new();
    public abstract void SetValue<T>(ref T value) where T: class, IRegistrable<T>, new();
}
