/// <summary>
/// Creates a project context for an RPC session.
/// </summary>
public interface IRequestFactory
{
    IProjectContext CreateRequest(IRpcSession session);
}
