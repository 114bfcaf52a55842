/// <summary>
/// Mutable value type holding a label and its value as public strings.
/// </summary>
public struct StringPair {
	public string Label;
	public string Value;
	public StringPair(string label, string value) {
		Label = label;
		Value = value;
	}
}
