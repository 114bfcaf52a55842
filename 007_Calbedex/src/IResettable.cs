internal interface IResettable
{
    bool IsEnabled();

    object GetState();

    void Reset();
}
