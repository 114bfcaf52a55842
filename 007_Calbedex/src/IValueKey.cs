/*
 * An equatable key with tags that can be normalized, cloned and checked for validity.
 */
using System;
using System.Collections.Generic;

internal interface IValueKey : IEquatable<IValueKey> {
    string GetKey();
    IReadOnlyList<string> GetTags();
    IValueKey Normalize();
    IValueKey Clone();
    bool IsValid();
}
