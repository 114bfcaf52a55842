/*
 * A mutable node for a display tree. It carries text and icon settings for the node, flags for its
 * header, folder, expansion, visibility and selection state, and a list of child nodes of the same
 * type, so a whole tree is built by nesting instances. Every property reads or writes its backing
 * field directly, with no checks and no link between related values. The one computed member,
 * FileCount, is derived from the child list.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // ReSharper disable All
#pragma warning disable

    internal class PluginWeb_TreeItem
    {
        private string id;
        private string parentId;
        private string label;
        private string rightSideLabel;
        private string rightSideIcon;
        private string rightSideIconColor;
        private string rightSideIconToolTip;
        private string iconClass;
        private bool isHeader;
        private bool isFolder;
        private bool startExpanded;
        private bool isHidden;
        private bool isSelected;
        private bool isIndeterminate;
        private bool notSelectable;
        private bool isNotExpandable;
        /// <summary>
        /// Holds the direct children only. Deeper levels are reached through each child's own
        /// Children list.
        /// </summary>
        private List<PluginWeb_TreeItem> children;

        /// <summary>
        /// Starts each node with an empty child list, so Children and FileCount work on a fresh
        /// node without any setup.
        /// </summary>
        public PluginWeb_TreeItem()
        {
            children = new List<PluginWeb_TreeItem>();
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Stored separately from the tree structure: adding a node to some Children list does not
        /// set this value, and setting it does not move the node.
        /// </summary>
        public string ParentId
        {
            get
            {
                return parentId;
            }
            set
            {
                parentId = value;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        public string RightSideLabel
        {
            get
            {
                return rightSideLabel;
            }
            set
            {
                rightSideLabel = value;
            }
        }

        public string RightSideIcon
        {
            get
            {
                return rightSideIcon;
            }
            set
            {
                rightSideIcon = value;
            }
        }

        public string RightSideIconColor
        {
            get
            {
                return rightSideIconColor;
            }
            set
            {
                rightSideIconColor = value;
            }
        }

        public string RightSideIconToolTip
        {
            get
            {
                return rightSideIconToolTip;
            }
            set
            {
                rightSideIconToolTip = value;
            }
        }

        public string IconClass
        {
            get
            {
                return iconClass;
            }
            set
            {
                iconClass = value;
            }
        }

        public bool IsHeader
        {
            get
            {
                return isHeader;
            }
            set
            {
                isHeader = value;
            }
        }

        public bool IsFolder
        {
            get
            {
                return isFolder;
            }
            set
            {
                isFolder = value;
            }
        }

        public bool StartExpanded
        {
            get
            {
                return startExpanded;
            }
            set
            {
                startExpanded = value;
            }
        }

        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                isHidden = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
            }
        }

        /// <summary>
        /// Stored independently of IsSelected; nothing here stops both flags from being true at
        /// once.
        /// </summary>
        public bool IsIndeterminate
        {
            get
            {
                return isIndeterminate;
            }
            set
            {
                isIndeterminate = value;
            }
        }

        public bool NotSelectable
        {
            get
            {
                return notSelectable;
            }
            set
            {
                notSelectable = value;
            }
        }

        public bool IsNotExpandable
        {
            get
            {
                return isNotExpandable;
            }
            set
            {
                isNotExpandable = value;
            }
        }

        /// <summary>
        /// The setter accepts any list, including null or a list shared with another node, and
        /// stores that same reference.
        /// </summary>
        public List<PluginWeb_TreeItem> Children
        {
            get
            {
                return children;
            }
            set
            {
                children = value;
            }
        }

        /// <summary>
        /// Counts only the direct entries in Children, whether or not they are folders. For
        /// example, a node holding two folders with three entries each returns 2, not 6 or 8. It
        /// throws NullReferenceException if Children has been set to null.
        /// </summary>
        public int FileCount
        {
            get
            {
                return Children.Count;
            }
        }
    }
}
