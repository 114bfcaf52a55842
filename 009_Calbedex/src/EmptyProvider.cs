/*
 * Disabled node with a fixed name and no tags that returns itself as both parent and owner.
 */
using System.Collections.Generic;

internal sealed class EmptyProvider : NamedEntity {
	
	public sealed override string GetName() {
		return StringTable.kjf(1874154909);
	}
	
	public sealed override IReadOnlyList<string> GetTags() {
		// Each call returns a new empty list.
		return new List<string>();
	}
	
	public sealed override INode GetParent() {
		return this;
	}
	
	public sealed override INode GetOwner() {
		return this;
	}
	
	public sealed override bool IsEnabled() {
		return false;
	}
}
