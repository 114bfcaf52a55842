/*
 * Static guard checks that each build an ArgumentNullException when a check fails, log it through
 * FileLogger.Error with the parameter name and message, and then throw that same exception. Every
 * overload throws ArgumentNullException, even for non-positive numbers and empty collections, so
 * callers catching by type see a single exception kind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

internal static class ArgumentGuard
{
    /// <summary>
    /// The NotNull attribute tells nullable analysis that value is non-null once this method
    /// returns normally.
    /// </summary>
    public static void RequireNotNull<T>([NotNull] T? value, string paramName, string message) where T : class
    {
        if (value is null)
        {
            var exception = new ArgumentNullException(paramName, message);
            FileLogger.Error($"[ResponseValidate]\nParameter Name:{paramName}\nMessage:{message}\n", exception);
            throw exception;
        }
    }
    public static void RequirePositive(int? value, string paramName, string message)
    {
        // Null and zero both fail. For example, 0 or -3 throws and 1 passes.
        if (value is null || value <= 0)
        {
            var exception = new ArgumentNullException(paramName, message);
            FileLogger.Error($"{StringTable.kjf(1874126076)}{paramName}\nMessage:{message}\n", exception);
            throw exception;
        }
    }
    public static void RequirePositive(long? value, string paramName, string message)
    {
        if (value is null || value <= 0)
        {
            var exception = new ArgumentNullException(paramName, message);
            FileLogger.Error($"{StringTable.kjf(1874126076)}{paramName}\nMessage:{message}\n", exception);
            throw exception;
        }
    }
    public static void RequireNotEmpty<T>(IEnumerable<T>? value, string propertyName, string message)
    {
        if (value == null || !value.Any())
        {
            // Unlike the other overloads, the exception message here is prefixed with the property
            // name.
            var exception = new ArgumentNullException(propertyName, $"{propertyName} {message}");
            FileLogger.Error($"{StringTable.kjf(1874125912)}{propertyName}\nMessage:{message}", exception);
            throw exception;
        }
    }
    public static void RequireNotEmpty(string value, string propertyName, string message)
    {
        // An empty string fails the same way as null. A whitespace-only string passes.
        if (string.IsNullOrEmpty(value))
        {
            var exception = new ArgumentNullException(propertyName, message);
            FileLogger.Error($"[ResponseValidate]\nParameter Name:{propertyName}\nMessage:{message}\n", exception);
            throw exception;
        }
    }
}
