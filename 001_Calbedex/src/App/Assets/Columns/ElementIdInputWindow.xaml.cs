/*
 * A small input window reads space-separated text from one of its text boxes. When Return is
 * pressed, it passes the parsed tokens to the ElementSelector2 given at construction, picking the
 * call by the text box's name, and then closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for ElementIdInputWindow.xaml
    /// </summary>
    public sealed partial class ElementIdInputWindow : Window
    {
        private readonly ElementSelector2 _selector;
        public ElementIdInputWindow(ElementSelector2 selector)
        {
            Height = 175;
            Width = 350;
            InitializeComponent();
            _selector = selector;
        }
        public ElementSelector2 GetSelector() => _selector;
        /// <summary>
        /// Only Return does anything. The window closes afterwards whatever the box name, so an
        /// unmatched name closes it without any selector call.
        /// </summary>
        private void OnTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                var value = SplitValues(textBox.Text);
                switch (textBox.Name)
                {
                    case "OwnerProjectPropertiesIds":
                        GetSelector().ShowElementsByIds(value);
                        break;
                    case "ProductTypeProjectPropertiesIds":
                        GetSelector().ShowElementsByUniqueId(value);
                        break;
                    case "ExportIntervalInSeconds":
                        // Only the first token is used. Extra tokens are ignored, and empty input
                        // makes no call.
                        if (value.Length > 0)
                            GetSelector().ShowElementByExportId(value[0]);
                        break;
                }
                Close();
            }
        }
        /// <summary>
        /// Example: "  12  34 " trims to "12  34" and splits to ["12", "34"], because empty entries
        /// are dropped. Blank input gives an empty array.
        /// </summary>
        string[] SplitValues(string text)
        {
            text = text.Trim();
            return text.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
