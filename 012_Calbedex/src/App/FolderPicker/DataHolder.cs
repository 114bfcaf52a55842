/*
 * Holds one arbitrary object in a dependency property on a Freezable, so WPF bindings can set and
 * read it through Data.
 */
#nullable enable

using System.Windows;

namespace App.FolderPicker
{
    public sealed class DataHolder : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(StringDecoder.huy(-1556139955),
                typeof(object),
                typeof(DataHolder),
                new UIPropertyMetadata(null));

        /// <summary>
        /// WPF calls this when cloning or freezing copies, so it must return a new DataHolder for
        /// copies to keep their Data value.
        /// </summary>
        protected override Freezable CreateInstanceCore() => new DataHolder();

        public object Data { get => GetValue(DataProperty); set => SetValue(DataProperty, value); }

    }
}
