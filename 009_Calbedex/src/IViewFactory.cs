public interface IViewFactory
{
    IViewHost CreateView(IClientServiceHost host);
}
