/*
 * Turns a Visibility into a WPF GridLength, so a grid row or column collapses to zero unless
 * visible and otherwise takes the size written in the converter parameter, checked against two
 * decoded strings before plain numeric parsing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Gt = System.Windows.GridUnitType;
using Gl = System.Windows.GridLength;
using App.FolderPicker;

namespace App.FolderPicker
{
    public sealed partial class VisibilityToGridLengthConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string spec;
            // Hidden or collapsed values, non-Visibility input and a non-string parameter all
            // yield zero.
            if (value is Visibility v && v == Visibility.Visible && parameter is string text) spec = text; else return new Gl(0);
            if (spec.Equals(StringDecoder.huy(-1556124774))) return new Gl(0, Gt.Auto);
            if (spec.Equals(StringDecoder.huy(-1556202155))) return new Gl(1, Gt.Star);
            // Uses the same decoded string as a suffix and strips only the last character, so the
            // star weight assumes a one-character suffix.
            if (spec.EndsWith(StringDecoder.huy(-1556202155))) return new Gl(double.Parse(spec.Substring(0, spec.Length-1), System.Globalization.CultureInfo.InvariantCulture), Gt.Star);
            // Invariant culture parses "1.5" the same everywhere; non-numeric text throws
            // FormatException.
            return new Gl(double.Parse(spec, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
