/*
 * Attribute carrying one label string, allowed several times on an assembly, property or field.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class LabelAttribute3 : Attribute {
	
	private readonly string label0;
	
	public LabelAttribute3([MarkerAttribute3] string label) {
		label0 = label;
	}
	
	[MarkerAttribute3]
	public string Label {
		get {
			return label0;
		}
	}
}
