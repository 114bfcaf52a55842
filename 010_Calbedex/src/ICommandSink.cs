/// <summary>
/// Sink with a Handle method for a plugin controller and a separate Flush step.
/// </summary>
public interface ICommandSink
{
  void Handle(IPluginController controller);

  void Flush();
}
