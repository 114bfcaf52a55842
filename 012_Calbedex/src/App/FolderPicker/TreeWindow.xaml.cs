/*
 * Shows a list of TreeEntry records as a tree of up to three grouping levels, with each Label as a
 * leaf. Entries are sorted by their joined levels and label. Each entry is then placed by finding
 * or creating one node per non-empty level, reusing a child whose header text matches. The
 * children of the title node are published through Collection before the XAML loads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace App.FolderPicker
{
    public sealed partial class TreeWindow : Window
    {
        private IEnumerable<TreeViewItem> collection;

        public TreeWindow(string title, IEnumerable<TreeEntry> data)
        {
            DataContext = this;

            var top = new TreeViewItem
            {
                Header = title,
                IsExpanded = true
            };

            // OrderBy buffers and sorts the whole sequence before the first entry is handled, so
            // the writes below don't affect the order; null and empty levels produce the same key
            // text anyway.
            foreach (var cd in data.OrderBy(dataEx => $"{dataEx.Level1}{StringDecoder.huy(-1556206166)}{dataEx.Level2}{StringDecoder.huy(-1556206166)}{dataEx.Level3}{StringDecoder.huy(-1556206166)}{dataEx.Label}"))
            {
                // These writes change the caller's TreeEntry objects, turning null levels into
                // empty strings.
                if (cd.Level1 == null || cd.Level1 == string.Empty) cd.Level1 = string.Empty;
                if (cd.Level2 == null || cd.Level2 == string.Empty) cd.Level2 = string.Empty;
                if (cd.Level3 == null || cd.Level3 == string.Empty) cd.Level3 = string.Empty;

                // An empty level is skipped by reusing the parent node. Example: Level1 "A",
                // Level2 empty, Level3 "C", Label "x" gives A > C > x.
                var Path = cd.Level1 == string.Empty ? top : null;
                if (Path == null)
                {
                    // If several children share the header, the last one found is used.
                    foreach (TreeViewItem tvi in top.Items)
                        if (tvi.Header?.ToString() == cd.Level1) Path = tvi;
                    if (Path == null)
                    {
                        var newPath = new TreeViewItem
                        {
                            Header = cd.Level1,
                            IsExpanded = true
                        };
                        Path = newPath;
                        top.Items.Add(Path);
                    }
                }

                var Category = cd.Level2 == string.Empty ? Path : null;
                if (Category == null)
                {
                    foreach (TreeViewItem tvi in Path.Items)
                        if (tvi.Header?.ToString() == cd.Level2) Category = tvi;
                    if (Category == null)
                    {
                        var newCategory = new TreeViewItem
                        {
                            Header = cd.Level2,
                            IsExpanded = true
                        };
                        Category = newCategory;
                        Path.Items.Add(Category);
                    }
                }

                var level = cd.Level3 == string.Empty ? Category : null;
                if (level == null)
                {
                    foreach (TreeViewItem tvi in Category.Items)
                        if (tvi.Header?.ToString() == cd.Level3) level = tvi;
                    if (level == null)
                    {
                        var newName = new TreeViewItem
                        {
                            Header = cd.Level3,
                            IsExpanded = true
                        };
                        level = newName;
                        Category.Items.Add(level);
                    }
                }

                // The label always becomes a new leaf, so duplicate entries produce duplicate
                // leaves.
                level.Items.Add(new TreeViewItem { Header = cd.Label });
            }

            // Collection holds only the title node's children, not the title node itself, and
            // OfType reads top.Items lazily when enumerated. It is set before InitializeComponent
            // because the property raises no change notification.
            Collection = top.Items.OfType<TreeViewItem>();

            InitializeComponent();
        }

        public IEnumerable<TreeViewItem> Collection
        {
            get { return collection; }
            set { collection = value; }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public sealed class TreeEntry
        {
            public string Level1;
            public string Level2;
            public string Level3;
            public string Label;
        }
    }

}
