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

public interface IWindowHost
{
	string GetTitle();

	void SetTitle(string title);

	double GetWidth();

	void SetWidth(double width);

	SizeToContent GetSizeToContent();

	void SetSizeToContent(SizeToContent sizeToContent);

	double GetHeight();

	void SetHeight(double height);

	/// <summary>
	/// A CancelEventHandler gets CancelEventArgs, and setting Cancel to true asks that the close be
	/// stopped. RemoveClosing detaches only a delegate equal to the one added, so keep that
	/// instance rather than passing a new lambda.
	/// </summary>
	void AddClosing(CancelEventHandler handler);

	void RemoveClosing(CancelEventHandler handler);

	bool? GetDialogResult();

	bool? GetIsActive();

	void SetDialogResult(bool? result);

	void Close();

	BrowserControl GetContent();
}
