/*
 * Holds two nested helper classes for the partial BoxFilesPage. FileFilters bundles small
 * predicates and selectors over upload change records, Box CAD files and Box file entries.
 * ColumnFilter carries one property item and tests columns against it. Neither class keeps state
 * beyond ColumnFilter's Detail field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using App.Cad.Api;
using Calbedex.Plugins.Core.RPC;

namespace App.Cad.Api
{
	public sealed partial class BoxFilesPage : UserControl, IUploadPage, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		[Serializable]
		private sealed class FileFilters
		{
			internal bool IsDeleteAction(ModelUploadJob.ChangeRecord record)
			{
				ModelUploadJob.ChangeRecord change = record;
				return change.Kind == ModelUploadJob.ChangeRecord.ChangeKind.Delete;
			}

			internal string GetItemLabel(ModelUploadJob.ChangeRecord record)
			{
				ModelUploadJob.ChangeRecord change = record;
				return change.Author;
			}

			/// <summary>
			/// Validity of the name is decided entirely by NameValidator.IsValid.
			/// </summary>
			internal bool IsNameValid(BoxCADFile file)
			{
				BoxCADFile boxCADFile = file;
				return NameValidator.IsValid(boxCADFile.Name);
			}

			internal string GetFileName(BoxCADFile file)
			{
				BoxCADFile boxCADFile = file;
				return boxCADFile.Name;
			}

			/// <summary>
			/// A file counts as having no folder when its nullable FolderID holds no value.
			/// </summary>
			internal bool HasNoFolder(BoxCADFile file)
			{
				return !file.FolderID.HasValue;
			}

			internal bool IsNewToBox(ItemModels.BoxFileEntry entry)
			{
				ItemModels.BoxFileEntry boxFileEntry = entry;
				return boxFileEntry.NewToBox;
			}
		}
		private sealed class ColumnFilter
		{
			/// <summary>
			/// Must be assigned before MatchesPropertyDefinition runs, since both Detail and its
			/// BoxProperty are dereferenced there.
			/// </summary>
			public ItemModels.PropertyItem Detail;

			/// <summary>
			/// Matches by equal PropertyDefinitionMasterID only, so every column sharing that ID
			/// matches.
			/// </summary>
			internal bool MatchesPropertyDefinition(BoxCADColumn column)
			{
				BoxCADColumn boxCADColumn = column;
				return boxCADColumn.PropertyDefinitionMasterID == this.Detail.BoxProperty.PropertyDefinitionMasterID;
			}
		}
	}
}
