/// <summary>
/// Describes one content field through its title, option list, default option, required and hidden
/// flags, and description.
/// </summary>
internal sealed class ContentSpec {
	public string Title;
	public System.Collections.Generic.List<TypeBase> Options;
	public bool IsRequired;
	public bool IsHidden;
	public TypeBase DefaultOption;
	public string Description;
}
