/*
 * Part of a plugin view user control. It builds a DataGrid template column whose cells hold a
 * ComboBox bound to each row's Levels and LevelPropertyDefinitionID, and it defines three small
 * matchers that each compare a stored value against a file, a settings entry or a column.
 */
using System;
using System.Security.Policy;
using System.Linq;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.IO;
using Calbedex.Plugins.Core.RPC;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Calbedex.Plugins.Core;
using System.Windows.Media.Effects;
using System.Runtime.CompilerServices;

namespace FenriTor
{
    public partial class CalbedexWarningsForm : UserControl, IPluginView
    {
        public static partial class LevelColumnFactory
        {
            public static DataGridColumn CreateLevelColumn()
            {
                // The header width comes from this column width with a floor of 100. Here, 250
                // cast to int is 250, and Math.Max keeps 250; a width of 80 would give the header
                // 100.
                var column = new DataGridTemplateColumn {Width = 250.0};
                column.HeaderTemplate = CreateHeaderTemplate("Warning", Math.Max(100, (int)column.Width.Value), ColumnHeaderStyle.Default, false, null, null, 0, 0);

                var template = new DataTemplate();
                var element = new FrameworkElementFactory(typeof(ComboBox));

                var selected = new PropertyPath("LevelPropertyDefinitionID", new object[] { });
                var itemsSource = new PropertyPath("Levels", new object[] { });
                var noLevelShown = new PropertyPath("LevelPropertyDefinitionIDIsNotZero", new object[] { });

                // SelectedValue binds two-way by default, and the trigger is PropertyChanged. So
                // choosing an item writes its PropertyDefinitionMasterID into the row's
                // LevelPropertyDefinitionID at once.
                element.SetBinding(Selector.SelectedValueProperty, new Binding
                {
                    Path = selected,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                element.SetBinding(ItemsControl.ItemsSourceProperty, new Binding
                {
                    Path = itemsSource,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                // Items show their Name while the selected value is their
                // PropertyDefinitionMasterID, so every item in Levels needs both properties.
                element.SetValue(ItemsControl.DisplayMemberPathProperty, "Name");
                element.SetValue(Selector.SelectedValuePathProperty, "PropertyDefinitionMasterID");
                element.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
                element.SetBinding(UIElement.VisibilityProperty, new Binding
                {
                    Path = noLevelShown,
                    Converter = new LevelVisibilityConverter(),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                
                template.VisualTree = element;

                column.CellTemplate = template;
                return column;
            }
        }

        /// <summary>
        /// Holds the file to test in a public field that must be set before Matches runs.
        /// </summary>
        private sealed class FileExtensionMatcher
        {
            public BoxCADFile File;
            internal bool Matches(string extension)
            {
                // EndsWith with a plain string argument is case-sensitive and culture-sensitive,
                // so a name ending in .DWG does not match .dwg.
                return this.File.Name.EndsWith(extension);
            }
        }

        private sealed class FileFormatMatcher
        {
            public Scopes.FileScope Scope;
            internal bool Matches(BoxCADSettingsData.SettingsEntry settings)
            {
                return settings.FileFormat == this.Scope.FileName;
            }
        }

        private sealed class ColumnMatcher
        {
            public Scopes.ColumnScope Scope;
            internal bool Matches(BoxCADColumn column)
            {
                // Both IDs are explicitly converted to long and compared by value.
                return (long)column.PropertyDefinitionMasterID == (long)this.Scope.Column.PropertyDefinitionMasterID;
            }
        }
    }
}
