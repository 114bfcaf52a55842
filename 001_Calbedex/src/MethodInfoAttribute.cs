/*
 * Attribute that can be put on one method several times, each instance holding a label and an
 * enabled flag read through GetEnabled.
 */
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class MethodInfoAttribute : Attribute {
    private readonly bool _enabled;

    public MethodInfoAttribute([Marker] string label, bool enabled) {
        Label = label;
        _enabled = enabled;
    }

    [Marker]
    public string Label { get; }

    public bool GetEnabled() {
        return _enabled;
    }
}
