/*
 * File operation result that adds an optional folder id and a list of model descriptors.
 */
using System.Collections.Generic;


internal sealed class LinkedFiltersServ : FileOperationResult
{
	public long? FolderID { get; set; }
	public List<ModelDescriptor> Files { get; set; }
}
