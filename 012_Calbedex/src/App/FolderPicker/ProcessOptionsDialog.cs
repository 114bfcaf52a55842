/*
 * Shows a WPF dialog for choosing one of four options and holding two process flags, which the
 * XAML binds to through DataContext. The constructor stores the flags and defaults the choice to
 * 1. On confirm, the checked buttons set the choice, and the dialog closes with a true result for
 * the caller to read via GetSelectedOption.
 */
namespace App.FolderPicker;

using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

/// <summary>
/// Interaction logic for ProcessOptionsDialog.xaml
/// </summary>
public sealed partial class ProcessOptionsDialog : Window
{
    private int selectedOption;

    public sealed class ProcessOptions
    {
        private Boolean processPublishEnabled;
        public Boolean ProcessPublishEnabled
        {
            get { return processPublishEnabled; }
            set { processPublishEnabled = value; }
        }

        private Boolean processWaitEnabled;
        public Boolean ProcessWaitEnabled
        {
            get { return processWaitEnabled; }
            set { processWaitEnabled = value; }
        }
    }

    ProcessOptions options = new ProcessOptions();

    public ProcessOptionsDialog(
        Boolean processWaitEnabled,
        Boolean processPublishEnabled)
    {
        // Option 1 stays the result if no button is checked on confirm.
        SetSelectedOption(1);
        options.ProcessPublishEnabled = processPublishEnabled;
        options.ProcessWaitEnabled = processWaitEnabled;
        DataContext = options;
        InitializeComponent();
    }

    public Int32 GetSelectedOption()
    {
        return selectedOption;
    }

    public void SetSelectedOption(Int32 option)
    {
        selectedOption = option;
    }

    void OnConfirmClick(
        object sender,
        RoutedEventArgs e)
    {
        // Checks run in order, so the highest checked wins: second and fourth checked gives 4.
        if (firstOptionButton.IsChecked.Value)
        {
            SetSelectedOption(1);
        }

        if (secondOptionButton.IsChecked.Value)
        {
            SetSelectedOption(2);
        }

        if (thirdOptionButton.IsChecked.Value)
        {
            SetSelectedOption(3);
        }

        if (fourthOptionButton.IsChecked.Value)
        {
            SetSelectedOption(4);
        }

        // Makes ShowDialog return true.
        DialogResult = true;
        Close();
    }
}
