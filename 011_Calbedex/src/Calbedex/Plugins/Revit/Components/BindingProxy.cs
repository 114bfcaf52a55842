/*
 * Carries one object-typed dependency property, Data, on a Freezable so WPF bindings can reach a
 * value through it; CreateInstanceCore returns a fresh proxy, as Freezable cloning requires.
 */
using System.Windows;

namespace Calbedex.Plugins.Revit.Components;

public class BindingProxy : Freezable
{
    public static readonly DependencyProperty DataProperty =
        DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

    protected override Freezable CreateInstanceCore()
    {
        return new BindingProxy();
    }

    public object Data
    {
        get => GetValue(DataProperty);
        set => SetValue(DataProperty, value);
    }
}
