using System;
using System.Collections.Generic;

internal sealed class FileUploadResult : ItemBase
{
	public List<FileRecord2> FileResponses;
}
