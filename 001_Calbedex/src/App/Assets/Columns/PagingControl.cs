/*
 * Provides previous/next paging buttons whose click events are forwarded to handlers that callers
 * attach with the Add/Remove methods. Two dependency properties record whether each button is
 * enabled. Their CLR wrappers also raise PropertyChanged, and the control is its own DataContext,
 * so its XAML can bind to these properties. Handler lists and the PropertyChanged subscriber list
 * are changed with compare-and-swap loops rather than locks.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace App.Assets.Columns
{
    /// <summary>
    /// Interaction logic for PagingControl.xaml
    /// </summary>
    public sealed partial class PagingControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Multicast delegate fields; null means no handler is attached, and the click methods then
        /// do nothing.
        /// </summary>
        private RoutedEventHandler nextHandler;
        private RoutedEventHandler previousHandler;
        private bool nextEnabled;
        private bool previousEnabled;
        /// <summary>
        /// Subscriber list behind the custom PropertyChanged event accessors.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// The control sets itself as DataContext after InitializeComponent, so the XAML binds to
        /// this instance's properties.
        /// </summary>
        public PagingControl()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// The registered dependency properties hold the bound state. The CLR properties below
        /// read and write them, so bindings and code see the same value.
        /// </summary>
        public static readonly DependencyProperty NextEnabledProperty = DependencyProperty.Register(StringResolver.Resolve(539586394), typeof(bool), typeof(PagingControl), new PropertyMetadata(false));

        public static readonly DependencyProperty PreviousEnabledProperty = DependencyProperty.Register(StringResolver.Resolve(539590266), typeof(bool), typeof(PagingControl), new PropertyMetadata(false));

        /// <summary>
        /// Delegates are immutable, so the loop builds a combined delegate from a snapshot and
        /// stores it only if the field still holds that snapshot; if another thread changed the
        /// field meanwhile, CompareExchange returns a different value and the loop retries with the
        /// new list.
        /// </summary>
        public void AddNextHandler(RoutedEventHandler handler)
        {
            RoutedEventHandler current;
            RoutedEventHandler combined;

            do
            {
                current = nextHandler;
                combined = (RoutedEventHandler)Delegate.Combine(current, handler);
            }
            while (!object.ReferenceEquals(Interlocked.CompareExchange(
                ref nextHandler, combined, current), current));
        }

        /// <summary>
        /// Same retry pattern as AddNextHandler; Delegate.Remove drops the last matching
        /// occurrence, and removing an absent handler leaves the list unchanged.
        /// </summary>
        public void RemoveNextHandler(RoutedEventHandler handler)
        {
            RoutedEventHandler current;
            RoutedEventHandler remaining;

            do
            {
                current = nextHandler;
                remaining = (RoutedEventHandler)Delegate.Remove(current, handler);
            }
            while (!object.ReferenceEquals(Interlocked.CompareExchange(
                ref nextHandler, remaining, current), current));
        }

        /// <summary>
        /// Same retry pattern as AddNextHandler, applied to the previous-button list.
        /// </summary>
        public void AddPreviousHandler(RoutedEventHandler handler)
        {
            RoutedEventHandler current;
            RoutedEventHandler combined;

            do
            {
                current = previousHandler;
                combined = (RoutedEventHandler)Delegate.Combine(current, handler);
            }
            while (!object.ReferenceEquals(Interlocked.CompareExchange(
                ref previousHandler, combined, current), current));
        }

        /// <summary>
        /// Same retry pattern as RemoveNextHandler, applied to the previous-button list.
        /// </summary>
        public void RemovePreviousHandler(RoutedEventHandler handler)
        {
            RoutedEventHandler current;
            RoutedEventHandler remaining;

            do
            {
                current = previousHandler;
                remaining = (RoutedEventHandler)Delegate.Remove(current, handler);
            }
            while (!object.ReferenceEquals(Interlocked.CompareExchange(
                ref previousHandler, remaining, current), current));
        }

        /// <summary>
        /// The button's own sender and event args are passed through, so handlers see the clicked
        /// button rather than this control.
        /// </summary>
        private void OnNextClick(object sender, RoutedEventArgs e)
        {
            if (this.nextHandler != null)
            {
                this.nextHandler(sender, e);
            }
        }

        private void OnPreviousClick(object sender, RoutedEventArgs e)
        {
            if (this.previousHandler != null)
            {
                this.previousHandler(sender, e);
            }
        }

        public bool NextEnabled
        {
            get
            {
                return (bool)GetValue(NextEnabledProperty);
            }
            set
            {
                // Returning early on an equal value keeps PropertyChanged from firing when nothing
                // changed.
                if (NextEnabled == value)
                {
                    return;
                }
                nextEnabled = value;
                // SetValue stores into the dependency property that the getter reads. The name
                // raised next comes from the same resolver key used at registration, so both
                // report the same property name. Code that sets the dependency property directly
                // bypasses this setter and raises no PropertyChanged.
                SetValue(NextEnabledProperty, value);
                OnPropertyChanged(StringResolver.Resolve(539586394));
            }
        }
        public bool PreviousEnabled
        {
            get
            {
                return (bool)GetValue(PreviousEnabledProperty);
            }
            set
            {
                if (PreviousEnabled == value)
                {
                    return;
                }
                previousEnabled = value;
                SetValue(PreviousEnabledProperty, value);
                OnPropertyChanged(StringResolver.Resolve(539590266));
            }
        }
        /// <summary>
        /// Explicit accessors apply the same compare-and-swap loop as the handler methods to the
        /// subscriber list.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler current;
                PropertyChangedEventHandler combined;

                do
                {
                    current = this.propertyChanged;
                    combined = (PropertyChangedEventHandler)
                        Delegate.Combine(current, value);
                }
                while (!object.ReferenceEquals(Interlocked.CompareExchange(
                    ref this.propertyChanged, combined, current), current));
            }
            remove
            {
                PropertyChangedEventHandler current;
                PropertyChangedEventHandler remaining;

                do
                {
                    current = this.propertyChanged;
                    remaining = (PropertyChangedEventHandler)
                        Delegate.Remove(current, value);
                }
                while (!object.ReferenceEquals(Interlocked.CompareExchange(
                    ref this.propertyChanged, remaining, current), current));
            }
        }

        /// <summary>
        /// Uses the sender and property name supplied by the NextEnabled and PreviousEnabled
        /// setters; with no subscribers, nothing is raised.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
