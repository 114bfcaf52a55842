/// <summary>
/// Struct copies share the same Header, Source and Items references, so both copies see one command
/// list.
/// </summary>
public struct FileEntry
{
    public IClientSession Header;
    public Schema Source;
    public List<CommandBase> Items;
}
