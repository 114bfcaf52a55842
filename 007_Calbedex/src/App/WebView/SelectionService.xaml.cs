/*
 * A small fixed-size dialog that reads identifiers typed into a text box and hands them to an
 * ElementSelector. Pressing Enter splits the text into ids and picks the selector action by the
 * name of the text box that raised the key event, then closes the window whether or not a name
 * matched.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace App.WebView
{
    public sealed partial class SelectionService : Window
    {
        private readonly ElementSelector cmdExeSvc;


        public SelectionService(ElementSelector cmdExeSvc)
        {
            this.Height = 175;
            this.Width = 350;
            InitializeComponent();
            this.cmdExeSvc = cmdExeSvc;
        }

        public ElementSelector GetElementSelector() => cmdExeSvc;


        /// <summary>
        /// Closes the window if Enter key is pressed
        /// </summary>
        private void OnTextBoxKeyDown(object sender,
            KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                var guids = SplitIds(textBox.Text);

                var textBoxName = textBox.Name;
                if (textBoxName == ResourceStringLoader.LookupString(1372487618))
                    GetElementSelector().SelectByIds(guids);
                else if (textBoxName == ResourceStringLoader.LookupString(1372487602))
                    GetElementSelector().ActivateOrShow(guids);
                else if (textBoxName == ResourceStringLoader.LookupString(1372487587) && guids.Length > 0) GetElementSelector().SelectByGuid(guids[0]);

                // Reached for every Enter press, including unmatched names and empty input.
                Close();
            }
        }

        private string[] SplitIds(string inputStr)
        {
            // Trimming plus RemoveEmptyEntries means blank input yields an empty array, never
            // empty strings.
            inputStr = inputStr.Trim();
            return inputStr.Split(new[] { ResourceStringLoader.LookupString(1372535064) }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
