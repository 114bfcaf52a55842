/*
 * A small WPF dialog that, when Return is pressed in a text box, splits the box's text into ids
 * and passes them to the ElementSelector given at construction, choosing the call by the box's
 * Name, then closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EntryDialogs
{
    public sealed partial class DataEntryDialog : Window
    {
        /// <summary>
        /// Set once in the constructor; every Return handler routes its ids here.
        /// </summary>
        private readonly ElementSelector resultSink;

        public DataEntryDialog(ElementSelector e)
        {
            base.Height = 175.0;
            base.Width = 350.0;
            InitializeComponent();
            resultSink = e;
        }

        public ElementSelector GetResultSink()
        {
            return resultSink;
        }

        private void OnBoxKeyDown(object e, KeyEventArgs o)
        {
            // Other keys do nothing; on Return the dialog closes even if the Name matches none of
            // the three branches.
            if (o.Key == Key.Return)
            {
                TextBox val = e as TextBox;
                string[] array = SplitIds(val.Text);
                string text = val.Name;
                if (text == StringTable.kjf(1874168383))
                {
                    GetResultSink().SelectByIds(array);
                }
                else if (text == StringTable.kjf(1874168367))
                {
                    GetResultSink().ActivateOrShow(array);
                }
                else if (text == StringTable.kjf(1874168352))
                {
                    // Only the first token is used here; empty input selects nothing but still
                    // closes.
                    if (array.Length > 0)
                    {
                        GetResultSink().SelectByGuid(array[0]);
                    }
                }
                base.Close();
            }
        }

        private string[] SplitIds(string e)
        {
            // Trimming first means whitespace-only text becomes an empty array, and
            // RemoveEmptyEntries drops empty pieces between adjacent separators.
            e = e.Trim();
            return e.Split(new string[1] { StringTable.kjf(1874120500) }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
