internal struct IntMask
{
	internal int Value;

	public static readonly int MaxValue = 268435455;

}
