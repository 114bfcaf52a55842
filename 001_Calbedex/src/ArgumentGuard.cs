/*
 * Validates arguments at method entry. Each guard checks one condition and, if it fails, builds
 * the exception, logs it through Logger.Error with the parameter name and message, and throws that
 * same instance, so the log entry and the exception always agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

internal static class ArgumentGuard
{
    /// <summary>
    /// Only reference types can be passed, because of the class constraint; value types would need
    /// another overload.
    /// </summary>
    public static void RequireNotNull<T>([CanBeNull] T value, string paramName, string message) where T : class
    {
        if (value == null)
        {
            var argumentException = new ArgumentNullException(paramName, message);
            Logger.Error("GuardNotNull. Param Name: " + paramName + ". ErrorMessage: " + message + ".",
                argumentException);
            throw argumentException;
        }
    }

    /// <summary>
    /// Null, zero and negative all fail: 0 or -3 throws, while 1 passes. The exception type is
    /// ArgumentNullException even when a value is present.
    /// </summary>
    public static void RequirePositive(int? value, string paramName, string message)
    {
        if (!value.HasValue || value <= 0)
        {
            var argumentException = new ArgumentNullException(paramName, message);
            Logger.Error("GuardValidInt. Param Name: " + paramName + ". ErrorMessage: " + message + ".",
                argumentException);
            throw argumentException;
        }
    }

    /// <summary>
    /// Same rule as the int overload, for long values.
    /// </summary>
    public static void RequirePositive(long? value, string paramName, string message)
    {
        if (!value.HasValue || value <= 0)
        {
            var argumentException = new ArgumentNullException(paramName, message);
            Logger.Error("GuardValidInt. Param Name: " + paramName + ". ErrorMessage: " + message + ".",
                argumentException);
            throw argumentException;
        }
    }

    public static void RequireNotEmpty<T>(IEnumerable<T> collection, string paramName, string message)
    {
        // A null collection fails before Any is called; Any then enumerates at most one element,
        // so a lazy sequence is started but not walked fully.
        if (collection == null || !collection.Any())
        {
            // The exception text gets a "Collection is empty: " prefix plus the parameter name,
            // but the logged text does not.
            var argumentException = new ArgumentNullException(paramName, "Collection is empty: " + paramName + ". "
                + message);
            Logger.Error("GuardValidCollection. Param Name: " + paramName + ". ErrorMessage: " + message,
                argumentException);
            throw argumentException;
        }
    }

    public static void RequireNotEmpty(string value, string paramName, string message)
    {
        // Only null and "" fail; a whitespace-only string such as " " passes.
        if (string.IsNullOrEmpty(value))
        {
            var argumentException = new ArgumentNullException(paramName, message);
            Logger.Error("GuardNotNull. Param Name: " + paramName + ". ErrorMessage: " + message + ".",
                argumentException);
            throw argumentException;
        }
    }
}
