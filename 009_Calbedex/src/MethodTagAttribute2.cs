/*
 * Method-only attribute that stores a tag string given at construction and exposes it read-only
 * through Tag.
 */
using System;
using System.Dynamic;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;


[AttributeUsage(AttributeTargets.Method)]
public sealed class MethodTagAttribute2 : Attribute {
    #region  pragma PRIVATE FIELDS AND PROPERTIES

    private readonly string _tag;

    #endregion
    #region PUBLIC METHODS AND PROPERTIES

    public MethodTagAttribute2([MarkerAttribute3] string tag) {
        _tag = tag;
    }

    [MarkerAttribute3]
    public string Tag => _tag;

    #endregion
}
