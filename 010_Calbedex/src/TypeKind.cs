/// <summary>
/// Distinguishes class and enum kinds, with values 0 and 1.
/// </summary>
internal enum TypeKind
{
  Class = 0,
  Enum = 1
}
