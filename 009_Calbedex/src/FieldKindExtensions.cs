internal static class FieldKindExtensions
{
	/// <summary>
	/// Kinds other than Text, Date and List, including values added later, map to Unknown rather
	/// than throwing.
	/// </summary>
	internal static PropertyDataType ToFieldKind(this TypeKind kind)
	{
		switch (kind)
		{
			case TypeKind.Text:
				return PropertyDataType.Text;
			case TypeKind.Date:
				return PropertyDataType.Date;
			case TypeKind.List:
				return PropertyDataType.List;
			default:
				return PropertyDataType.Unknown;
		}
	}
}
