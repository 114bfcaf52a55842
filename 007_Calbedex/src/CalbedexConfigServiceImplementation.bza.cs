/// <summary>
/// Holds a packed integer id together with a fixed upper bound for packed values.
/// </summary>
internal struct PackedIdMask
{
	internal int packedId;

	public static readonly int MaxPackedValue = 268435455;
}
