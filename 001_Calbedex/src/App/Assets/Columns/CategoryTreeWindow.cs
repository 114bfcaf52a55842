/*
 * Builds a read-only tree window from flat records. Each record is filed under up to three heading
 * levels (category, group, subgroup) and ends as a leaf showing its label. Records are sorted
 * first, so headings and leaves appear in key order. The built top-level nodes are exposed through
 * Collection for the XAML bindings, and the close button simply closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for CategoryTreeWindow.xaml
    /// </summary>
    public sealed partial class CategoryTreeWindow : Window
    {
        /// <summary>
        /// Backing store for Collection; it holds the direct children of the constructor's
        /// synthetic root, not the root itself.
        /// </summary>
        private IEnumerable<TreeViewItem> collection;

        /// <summary>
        /// Setting DataContext to the window lets the XAML bind to Collection on this instance.
        /// </summary>
        public CategoryTreeWindow(string title, IEnumerable<TreeRecord> records)
        {
            this.DataContext = this;
            var root = new TreeViewItem()
            {
                Header = title,
                IsExpanded = true
            };
            // The sort key joins the four fields with the same resolved separator, so for example
            // all "A" category records stay together and sort by group, subgroup, then label;
            // ToList fixes that order before the fields are rewritten below.
            foreach (var item in records.OrderBy(z => z.Category + StringResolver.Resolve(539593483) + z.Group + StringResolver.Resolve(539593483) + z.Subgroup + StringResolver.Resolve(539593483) + z.Label).ToList())
            {
                // Null becomes empty so the equality checks below treat a missing level the same
                // as a blank one.
                if (item.Category == null || item.Category == string.Empty)
                {
                    item.Category = string.Empty;
                }
                if (item.Group == null || item.Group == string.Empty)
                {
                    item.Group = string.Empty;
                }
                if (item.Subgroup == null || item.Subgroup == string.Empty)
                {
                    item.Subgroup = string.Empty;
                }
                // A blank category means the record skips that level and hangs directly under the
                // root.
                var categoryNode = item.Category == string.Empty ? root : null;
                if (categoryNode == null)
                {
                    // Headers are matched by their ToString text against existing children; if
                    // several share a header, the last one wins.
                    foreach (TreeViewItem node in root.Items)
                    {
                        if (node.Header?.ToString() == item.Category)
                        {
                            categoryNode = node;
                        }
                    }
                    if (categoryNode == null)
                    {
                        categoryNode = new TreeViewItem()
                        {
                            Header = item.Category,
                            IsExpanded = true
                        };
                        root.Items.Add(categoryNode);
                    }
                }
                // With a blank group, the group level reuses whichever node was chosen above; e.g.
                // Category "", Group "G" puts a "G" node directly under the root beside the
                // categories.
                var groupNode = item.Group == string.Empty ? categoryNode : null;
                if (groupNode == null)
                {
                    foreach (TreeViewItem node in categoryNode.Items)
                    {
                        if (node.Header?.ToString() == item.Group)
                        {
                            groupNode = node;
                        }
                    }
                    if (groupNode == null)
                    {
                        groupNode = new TreeViewItem()
                        {
                            Header = item.Group,
                            IsExpanded = true
                        };
                        categoryNode.Items.Add(groupNode);
                    }
                }
                // Same lookup one level down; a record with all three levels blank places its leaf
                // directly under the root.
                var subgroupNode = item.Subgroup == string.Empty ? groupNode : null;
                if (subgroupNode == null)
                {
                    foreach (TreeViewItem node in groupNode.Items)
                    {
                        if (node.Header?.ToString() == item.Subgroup)
                        {
                            subgroupNode = node;
                        }
                    }
                    if (subgroupNode == null)
                    {
                        subgroupNode = new TreeViewItem()
                        {
                            Header = item.Subgroup,
                            IsExpanded = true
                        };
                        groupNode.Items.Add(subgroupNode);
                    }
                }
                // Leaves are always added as new nodes, so duplicate labels under one heading each
                // appear.
                subgroupNode.Items.Add(new TreeViewItem() { Header = item.Label });
            }
            // Only the root's children are exposed, so the title node itself never shows.
            Collection = root.Items.OfType<TreeViewItem>();
            // Collection is assigned before InitializeComponent because the window raises no
            // change notification for it; bindings read the value only when they are first set up.
            InitializeComponent();
        }

        public IEnumerable<TreeViewItem> Collection
        {
            get
            {
                return this.collection;
            }
            set
            {
                this.collection = value;
            }
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Plain input record; the constructor rewrites null level fields to empty strings on the
        /// caller's instances.
        /// </summary>
        public sealed class TreeRecord
        {
            public string Category;
            public string Group;
            public string Subgroup;
            public string Label;
        }
    }
}
