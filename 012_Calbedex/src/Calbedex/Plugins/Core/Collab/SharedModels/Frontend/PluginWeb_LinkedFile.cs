/*
 * Wraps an ItemStatus as a frontend model. The constructor sorts it once into a LinkedFileStatus.
 * The other properties read the wrapped item each time they are accessed and turn ids and dates
 * into strings.
 */
namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
	public class PluginWeb_LinkedFile
	{
		public PluginWeb_LinkedFile(ItemStatus linkedFile)
		{
			this._linkedFile = linkedFile;
            // A link that is disabled only because of a checkout is not counted as disabled here.
            var isDisabled = this._linkedFile.LinkType().IsDisabled() && !this._linkedFile.LinkType().IsDisabledByCheckout();

            // There are four cases: disabled and on disk gives MissingViewer; disabled and not on
            // disk gives MissingViewerDownload; enabled and not on disk gives MissingLocalFile;
            // enabled and on disk gives Viewer.
            this.Status = ((isDisabled) ? (this._linkedFile.ExistsOnDisk() ? this.Status = LinkedFileStatus.MissingViewer : this.Status = LinkedFileStatus.MissingViewerDownload) : ((!this._linkedFile.ExistsOnDisk()) ? this.Status = LinkedFileStatus.MissingLocalFile : this.Status = LinkedFileStatus.Viewer));
		}

		public string FileId
		{
			get
			{
                return this._linkedFile.HeadInfo().Id().ToString();
            }
		}

		public string Name
		{
			get
			{
				return this._linkedFile.HeadInfo().Name();
			}
		}

		public string UpdatedDate
		{
			get
			{
                return this._linkedFile.HeadInfo().ModifiedDate().ToString();
            }
		}

		public bool IsSelected
		{
			get
			{
				return this._isSelected;
			}
			set
			{
				this._isSelected = value;
			}
		}

		public string Title
		{
			get
			{
				return "Collab";
			}
		}

		public string ActiveView
		{
			get
			{
				return "None";
			}
		}

		public string DisciplineId
		{
			get
			{
                return this._linkedFile.DisciplineId().ToString();
            }
		}

		public bool CanRemove
		{
			get
			{
				return this._linkedFile.LinkType().CanRemove();
			}
		}

		/// <summary>
		/// This public field is set in the constructor and is not worked out again if the file
		/// later appears on disk or is removed.
		/// </summary>
		public LinkedFileStatus Status;

		private readonly ItemStatus _linkedFile;

		private bool _isSelected;
	}
}
