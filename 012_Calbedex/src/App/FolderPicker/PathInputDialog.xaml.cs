/*
 * A small dialog that, when Enter is pressed in one of its text boxes, splits that box's text into
 * parts and hands them to the owner object. TbPrefix sends all parts to SelectByIds, TbSuffix
 * sends all parts to ActivateOrShow, and TbLength sends only the first part to SelectByGuid. Any
 * Enter closes the dialog, even from a box whose name matches no case.
 */
using System;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OwnerContext = ElementSelector;

namespace App.FolderPicker
{
    /// <summary>
    /// Interaction logic for PathInputDialog.xaml
    /// </summary>
    public sealed partial class PathInputDialog : Window
    {
        private readonly OwnerContext _viewModel;

        public PathInputDialog(OwnerContext viewModel)
        {
            // Set before InitializeComponent, so any size declared in the XAML replaces these
            // values.
            Height = 175;
            Width = 350;
            InitializeComponent();
            _viewModel = viewModel;
        }
        public OwnerContext GetOwner()
        {
            return _viewModel;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Enter)
            {
                // The handler expects to be attached to TextBox controls, since the name is read
                // without a null check.
                var textbox = sender as TextBox;
                switch (textbox.Name)
                {
                    case "TbPrefix":
                        GetOwner().SelectByIds((SplitString(textbox.Text)));
                        break;
                    case "TbSuffix":
                        GetOwner().ActivateOrShow((SplitString(textbox.Text)));

                        break;
                    case "TbLength":
                        var parts = SplitString(textbox.Text);
                        // Blank text splits into an empty array, so this check keeps parts[0] in
                        // range.
                        if (parts.Length > 0)
                        {
                            GetOwner().SelectByGuid(parts[0]);
                        }
                        break;
                    default:
                        break;
                }
                Close();
            }
        }

        /// <summary>
        /// Trims outer whitespace, then splits only on "; " (semicolon plus space) and drops empty
        /// entries: " a; b;c " becomes "a" and "b;c".
        /// </summary>
        string[] SplitString(string text)
        {
            text=  text.Trim();
            return text.Split(new[] {"; "}, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
