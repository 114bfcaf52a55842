using System;
using System.Collections.Generic;

internal sealed class FolderTree : ProjectNodeBase
{
	public List<FolderInfo> Folders;
}
