/// <summary>
/// Maps each FieldKind to the matching PropertyDataType; any kind other than Text, Date or List
/// becomes Unknown.
/// </summary>
internal static class FieldKindExtensions
{
	internal static PropertyDataType ToFieldKind(this FieldKind kind)
	{
		switch (kind)
		{
			case FieldKind.Text:
				return PropertyDataType.Text;
			case FieldKind.Date:
				return PropertyDataType.Date;
			case FieldKind.List:
				return PropertyDataType.List;
			default:
				return PropertyDataType.Unknown;
		}
	}
}
