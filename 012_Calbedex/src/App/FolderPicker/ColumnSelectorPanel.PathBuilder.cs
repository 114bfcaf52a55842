/*
 * Builds a folder's name path from a flat folder list, and holds small classes that capture one
 * value in a field so their methods can serve as LINQ predicates.
 */
namespace App.FolderPicker;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using Calbedex.Plugins.Core.RPC;

public sealed partial class ColumnSelectorPanel : UserControl, IFileListControl
{
	public static class PathBuilder
	{
		/// <summary>
		/// Returns names leaf first: for C under B under A, the result is C, B, A. First throws if
		/// no folder carries the parent's ID.
		/// </summary>
		private static List<string> BuildPath(BoxCADFolder folder, IEnumerable<BoxCADFolder> folders)
		{
			ColumnSelectorPanel.PathBuilder.ParentLookup lookup = new ColumnSelectorPanel.PathBuilder.ParentLookup();
			lookup.Folder = folder;
			List<string> list = new List<string>();
			list.Add(lookup.Folder.Name);
			bool flag = !lookup.Folder.ParentID.HasValue;
			List<string> result;
			if (flag)
			{
				result = list;
			}
			else
			{
				BoxCADFolder parent = System.Linq.Enumerable.First<BoxCADFolder>(folders, new Func<BoxCADFolder, bool>(lookup.IsParentMatch));
				list.AddRange(ColumnSelectorPanel.PathBuilder.BuildPath(parent, folders));
				result = list;
			}
			return result;
		}

		internal sealed class FolderIdMatcher
		{
			internal bool MatchesId(BoxCADFolder folder)
			{
				// A null TargetId matches nothing, not even a folder with ID zero.
				return (long)folder.ID == this.TargetId.GetValueOrDefault() && this.TargetId != null;
			}

			public int? TargetId;
		}

		internal sealed class ParentLookup
		{
			internal bool IsParentMatch(BoxCADFolder folder)
			{
				// Same rule, keyed on the captured folder's ParentID.
				return (long)folder.ID == (long)this.Folder.ParentID.GetValueOrDefault() && this.Folder.ParentID != null;
			}

			public BoxCADFolder Folder;
		}
	}

	private sealed class FileNameFilter
	{
		/// <summary>
		/// The single-argument EndsWith compares using the current culture.
		/// </summary>
		internal bool EndsWithName(string suffix)
		{
			string text = this.SourceFile.Name;
			return text.EndsWith(suffix);
		}

		public BoxCADFile SourceFile;
	}

	private sealed class ComboBoxContext
	{
		internal bool MatchesBoxName(ComboBox comboBox)
		{
			// Matches on Name only, so boxes that share a name all match.
			return comboBox.Name == this.FilterBox.Name;
		}

		public ComboBox FilterBox;
	}
}
