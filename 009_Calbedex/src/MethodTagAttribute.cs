/*
 * Defines a method attribute that may be applied several times to one method. It stores a name and
 * a boolean flag, readable through Name and IsEnabled.
 */
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class MethodTagAttribute : Attribute {
    private readonly string methodRegionName;
    private readonly bool bCallHandlerBefore;

    public MethodTagAttribute([MarkerAttribute3] string methodRegionName, bool callHandlerBefore) {
        this.methodRegionName = methodRegionName;
        this.bCallHandlerBefore = callHandlerBefore;
    }

    [MarkerAttribute3]
    public string Name {
        get {
            return this.methodRegionName;
        }
    }

    /// <summary>
    /// Returns the callHandlerBefore value given to the constructor.
    /// </summary>
    public bool IsEnabled() {
        return this.bCallHandlerBefore;
    }
}
