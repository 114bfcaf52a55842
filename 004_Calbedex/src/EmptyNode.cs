/*
 * A node with no keys whose Normalize and Simplify both return this same instance. Its name comes
 * from the string table.
 */
using System.Collections.Generic;

internal sealed class EmptyNode : NodeBase {
	public sealed override string GetName() {
		return StringTable.Get(-1170467987);
	}

	public sealed override IReadOnlyList<string> GetKeys() {
		// A new empty list is built on every call.
		return new List<string>();
	}

	public sealed override IIdentifier Normalize() {
		return this;
	}

	public sealed override IIdentifier Simplify() {
		return this;
	}

	public sealed override bool IsEmpty() {
		return false;
	}
}
