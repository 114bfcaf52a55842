/// <summary>
/// Specializes ValidatorBase for ItemDetails and adds no members of its own.
/// </summary>
internal sealed class RoomStore : ValidatorBase<ItemDetails>
{
}
