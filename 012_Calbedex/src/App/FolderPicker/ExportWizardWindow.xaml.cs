/*
 * Runs a wizard-style window whose pages live in a Host control, and mirrors the host's navigation
 * state into a nested WizardViewModel that the XAML binds to. The constructor hands two handlers
 * to Host, then calls Host_PageChanged once so the buttons and title start in step with the host.
 * Page changes then copy the host's enabled flags and title into the view model, and index changes
 * recolour the PageList menu. Export, Cancel and window closing all write the rlf flag on the
 * object GetState returns. ApplyDocument, SetExportOptions and SetPageSource pass a document,
 * export options and a page source through GetState as well.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI.Events;

namespace App.FolderPicker
{
    public sealed partial class ExportWizardWindow : Window
    {
        public ExportWizardWindow()
        {
            InitializeComponent();

            // The decoded text is appended to whatever title the XAML set, so InitializeComponent
            // has to run first.
            Title += StringDecoder.huy(-1556164846);

            // The view model must exist before the next line: GetViewModel casts DataContext, and
            // setting a property on a null result would throw.
            DataContext = new WizardViewModel();

            GetViewModel().CalbedexLogo = ImageLoader.LoadBitmapResourceSource(System.Reflection.Assembly.GetExecutingAssembly(), StringDecoder.huy(-1556164859));

            //capture event from pages
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Host.qog(Host_PageChanged);
                Host.qoe(Host_SelectedIndexChanged);
                // This call uses null arguments so the view model starts with the host's current
                // button states and title; the handler never reads either argument.
                Host_PageChanged(null, null);
            }

            //color menu
            ColorMenu();


        }

        public dje_zPUMJSYH6R3REQVCD4W8BMSM6ENDE97EP9PN5D8PPK5KCQ22_dortatix GetState()
        {
            return Host.qol();
        }

        private void Host_PageChanged(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the copy on the window's UI thread and blocks the caller
            // until it finishes, so the handler also works when raised from another thread.
            Dispatcher.Invoke(() =>
            {
                GetViewModel().NextEnabled = Host.NextEnabled;
                GetViewModel().PrevEnabled = Host.PrevEnabled;
                GetViewModel().ExportEnabled = Host.ExportEnabled;
                GetViewModel().CancelEnabled = Host.CancelEnabled;
                // On every page change CancelName is reset to the same decoded text the view model
                // field starts with.
                GetViewModel().CancelName = StringDecoder.huy(-1556164759);
                GetViewModel().Title = Host.Title;
            });
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike PreviousButton_Click, this neither copies Host.SelectedIndex nor recolours
            // the menu.
            Host.qoj();
        }

        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            // After qop, the host's SelectedIndex is copied into the view model and the menu is
            // recoloured here directly.
            Host.qop();
            GetViewModel().MenuSelectedIndex = Host.SelectedIndex;
            ColorMenu();
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            // Hide rather than Close keeps rlf true, because closing would run OnClosing, which
            // resets the flag to false.
            GetState().rlf = true;
            Hide();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Close also runs OnClosing, which writes the same false value again.
            GetState().rlf = false;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Any close, including the title-bar button, clears rlf; in this window only
            // ExportButton_Click sets it true, and it hides instead of closing.
            GetState().rlf = false;
            base.OnClosing(e);
        }

        private void ColorMenu()
        {
            // Each entry of PageList.Items must be a Label or the cast throws, and Host.qnq is
            // read with the same index i, so it needs at least as many entries. Example: with
            // MenuSelectedIndex 1 and three labels where page 2 has SkipPage set, label 0 is
            // black, label 1 is white on RGB(8, 36, 107), and label 2 is dark gray; unselected
            // labels get a transparent background.
            for (int i = 0; i < PageList.Items.Count; i++)
            {
                ((Label)PageList.Items[i]).Foreground = new SolidColorBrush(GetViewModel().MenuSelectedIndex == i ? Colors.White : (Host.qnq[i].SkipPage ? Colors.DarkGray : Colors.Black));
                ((Label)PageList.Items[i]).Background = new SolidColorBrush(GetViewModel().MenuSelectedIndex == i ? System.Windows.Media.Color.FromRgb(8, 36, 107) : Colors.Transparent);
            }
        }

        private void Host_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This keeps the bound menu index and the label colours in step whenever the host
            // reports a new selection.
            GetViewModel().MenuSelectedIndex = Host.SelectedIndex;
            ColorMenu();
        }

        public WizardViewModel GetViewModel()
        {
            // This returns null if DataContext is null and throws InvalidCastException if
            // DataContext holds any other type.
            return ((WizardViewModel)DataContext);
        }

        public void SetViewModel(WizardViewModel restbl)
        {
            // The new view model is not filled from the host here; it changes only on the next
            // Host_PageChanged or Host_SelectedIndexChanged.
            DataContext = restbl;
        }

        internal void ApplyDocument(Document doc)
        {
            GetState().rlg(doc);
        }

        internal void SetExportOptions(ExportOptions d)
        {
            GetState().rix = d;
        }

        internal void SetPageSource(ModelInfo source)
        {
            // The source is stored in the state before Host.qoo receives it.
            GetState().riw = source;
            Host.qoo(source);
        }

        /// <summary>
        /// Each setter returns early when the value is unchanged, so PropertyChanged fires only on
        /// a real change; the property name it passes comes from StringDecoder.huy.
        /// </summary>
        public sealed class WizardViewModel : INotifyPropertyChanged
        {

            private bool PrevEnabled1;
            private bool NextEnabled1;
            private bool _ExportEnabled;
            private bool _CancelEnabled;
            private int _MenuSelectedIndex = 0;
            private void OnPropertyChanged(string propertyName)
            {
                // With no handler attached, raising the change does nothing.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;

            public bool PrevEnabled
            {
                get
                {
                    return PrevEnabled1;
                }
                set
                {
                    if (PrevEnabled1 == value)
                        return;
                    PrevEnabled1 = value;
                    OnPropertyChanged(StringDecoder.huy(-1556160983));
                }
            }

            public bool NextEnabled
            {
                get
                {
                    return NextEnabled1;
                }
                set
                {
                    if (NextEnabled1 == value)
                        return;
                    NextEnabled1 = value;
                    OnPropertyChanged(StringDecoder.huy(-1556166205));
                }
            }

            private ImageSource _CalbedexLogo;
            public ImageSource CalbedexLogo
            {
                get
                {
                    return _CalbedexLogo;
                }
                set
                {
                    if (_CalbedexLogo == value)
                        return;
                    _CalbedexLogo = value;
                    OnPropertyChanged(StringDecoder.huy(-1556160937));
                }
            }

            private string _CancelName = StringDecoder.huy(-1556164759);
            public string CancelName
            {
                get
                {
                    return _CancelName;
                }
                set
                {
                    if (_CancelName == value)
                        return;
                    _CancelName = value;
                    OnPropertyChanged(StringDecoder.huy(-1556160953));
                }
            }

            public bool CancelEnabled
            {
                get
                {
                    return _CancelEnabled;
                }
                set
                {
                    if (_CancelEnabled == value)
                        return;
                    _CancelEnabled = value;
                    OnPropertyChanged(StringDecoder.huy(-1556160908));
                }
            }

            public bool ExportEnabled
            {
                get
                {
                    return _ExportEnabled;
                }
                set
                {
                    if (_ExportEnabled == value)
                        return;
                    _ExportEnabled = value;
                    OnPropertyChanged(StringDecoder.huy(-1556160928));
                }
            }
            public int MenuSelectedIndex
            {
                get
                {
                    return _MenuSelectedIndex;
                }
                set
                {
                    if (_MenuSelectedIndex == value)
                        return;
                    _MenuSelectedIndex = value;
                    OnPropertyChanged(StringDecoder.huy(-1556160884));
                }
            }

            private string _Title;

            public string Title
            {
                get
                {
                    return _Title;
                }
                set
                {
                    if (_Title == value)
                        return;
                    _Title = value;
                    OnPropertyChanged(StringDecoder.huy(-1556160844));
                }
            }


        }

    }
}
