/// <summary>
/// Declares a sealed class with no members and no behavior.
/// </summary>
sealed class StringFilters
{
}
