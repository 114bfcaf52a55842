/// <summary>
/// Creates a viewer host operation bound to the given command dispatcher.
/// </summary>
public interface IOperationFactory
{
    IViewerHost CreateOperation(ICommandDispatcher dispatcher);
}
