/*
 * Holds one node of a nested tree of labelled items: its display text, the details of an icon on
 * its right side, and a set of display and selection flags. Nesting comes from the Children list
 * of the same type, so a whole tree hangs from one root item. ParentId is a separate string that
 * nothing here checks against that list. FileCount only reads the size of Children.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Policy;
using System.Security.Principal;
using System.Windows.Documents;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_TreeItem
	{
		private string _id;
		private string _parentId;
		private string _label;
		private string _rightSideLabel;
		private string _rightSideIcon;
		private string _rightSideIconColor;
		private string _rightSideIconToolTip;
		private string _iconClass;
		/// <summary>
		/// Each flag is a plain stored value that defaults to false; no property here derives one
		/// flag from another or keeps them consistent, such as IsSelected against IsIndeterminate.
		/// </summary>
		private bool _isHeader;
		private bool _isFolder;
		private bool _startExpanded;
		private bool _isHidden;
		private bool _isSelected;
		private bool _isIndeterminate;
		private bool _notSelectable;
		private bool _isNotExpandable;
		/// <summary>
		/// Starts as an empty list, so children can be added straight away; if the setter assigns
		/// null, FileCount throws.
		/// </summary>
		private List<PluginWeb_TreeItem> _children = new System.Collections.Generic.List<PluginWeb_TreeItem>();

		public string Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public string ParentId
		{
			get
			{
				return _parentId;
			}
			set
			{
				_parentId = value;
			}
		}

		public string Label
		{
			get
			{
				return _label;
			}
			set
			{
				_label = value;
			}
		}

		public string RightSideLabel
		{
			get
			{
				return _rightSideLabel;
			}
			set
			{
				_rightSideLabel = value;
			}
		}

		public string RightSideIcon
		{
			get
			{
				return _rightSideIcon;
			}
			set
			{
				_rightSideIcon = value;
			}
		}

		public string RightSideIconColor
		{
			get
			{
				return _rightSideIconColor;
			}
			set
			{
				_rightSideIconColor = value;
			}
		}

		public string RightSideIconToolTip
		{
			get
			{
				return _rightSideIconToolTip;
			}
			set
			{
				_rightSideIconToolTip = value;
			}
		}

		public string IconClass
		{
			get
			{
				return _iconClass;
			}
			set
			{
				_iconClass = value;
			}
		}

		public bool IsHeader
		{
			get
			{
				return _isHeader;
			}
			set
			{
				_isHeader = value;
			}
		}

		public bool IsFolder
		{
			get
			{
				return _isFolder;
			}
			set
			{
				_isFolder = value;
			}
		}

		public bool StartExpanded
		{
			get
			{
				return _startExpanded;
			}
			set
			{
				_startExpanded = value;
			}
		}

		public bool IsHidden
		{
			get
			{
				return _isHidden;
			}
			set
			{
				_isHidden = value;
			}
		}

		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				_isSelected = value;
			}
		}

		public bool IsIndeterminate
		{
			get
			{
				return _isIndeterminate;
			}
			set
			{
				_isIndeterminate = value;
			}
		}

		public bool NotSelectable
		{
			get
			{
				return _notSelectable;
			}
			set
			{
				_notSelectable = value;
			}
		}

		public bool IsNotExpandable
		{
			get
			{
				return _isNotExpandable;
			}
			set
			{
				_isNotExpandable = value;
			}
		}

		public List<PluginWeb_TreeItem> Children
		{
			get
			{
				return _children;
			}
			set
			{
				_children = value;
			}
		}

		/// <summary>
		/// Counts only direct children, folders included, not all descendants; a node with two
		/// children that each hold three items reports 2.
		/// </summary>
		public int FileCount => Children.Count;
	}
}
