using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IFileUploader
{
	void Upload(byte[] data, string fileName, string contentType, string target);

	/// <summary>
	/// offset and totalSize are long, so files larger than int.MaxValue bytes (2,147,483,647, about
	/// 2 GB) can be described. An int would overflow at that size.
	/// </summary>
	void UploadChunk(byte[] data, string fileName, string contentType, long offset, long totalSize, string target);
}
