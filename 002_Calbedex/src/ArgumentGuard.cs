/*
 * Argument checks that, on failure, build an exception and pass it to Logger.Error with a message
 * assembled from the parameter name and the caller's text. They then throw that same instance, so
 * the logged and thrown exceptions are one object.
 */
using System.Linq;

internal static class ArgumentGuard
{
    /// <summary>
    /// T is limited to reference types, so the check is a plain null comparison.
    /// </summary>
    public static void RequireNotNull<T>([ValidatedNotNull] T value, string parameterName, string message)
        where T : class
    {
        if (value == null)
        {
            var exception = new System.ArgumentNullException(parameterName, message);
            Logger.Error(StringResolver.ResolveString(-1736856976) + parameterName + StringResolver.ResolveString(-1736857174) + message + StringResolver.ResolveString(-1736853839), exception);
            throw exception;
        }
    }

    public static void RequirePositive(int? value, string parameterName, string message)
    {
        // A null value fails along with zero and negatives. For example, 0 or -5 throws and 1
        // passes.
        if (value == null || value <= 0)
        {
            var exception = new System.ArgumentNullException(parameterName, message);
            Logger.Error(StringResolver.ResolveString(-1736857161) + parameterName + StringResolver.ResolveString(-1736857174) + message + StringResolver.ResolveString(-1736853839), exception);
            throw exception;
        }
    }

    /// <summary>
    /// Applies the same rule as the int overload, for long values.
    /// </summary>
    public static void RequirePositive(long? value, string parameterName, string message)
    {
        if (value == null || value <= 0)
        {
            var exception = new System.ArgumentNullException(parameterName, message);
            Logger.Error(StringResolver.ResolveString(-1736857161) + parameterName + StringResolver.ResolveString(-1736857174) + message + StringResolver.ResolveString(-1736853839), exception);
            throw exception;
        }
    }

    public static void RequireNotEmpty<T>(System.Collections.Generic.IEnumerable<T> value, string parameterName, string message)
    {
        // Null and an empty sequence both fail. Any() asks the enumerator for at most one element,
        // so a lazy sequence is started but not walked to its end.
        if (value == null || !value.Any())
        {
            // Unlike the other checks, the exception message here embeds the parameter name as
            // well as the caller's message.
            var exception = new System.ArgumentNullException(parameterName, StringResolver.ResolveString(-1736857114) + parameterName + StringResolver.ResolveString(-1736857103) + message);
            Logger.Error(StringResolver.ResolveString(-1736857133) + parameterName + StringResolver.ResolveString(-1736857174) + message, exception);
            throw exception;
        }
    }

    public static void RequireNotEmpty(string value, string parameterName, string message)
    {
        // Null and the empty string fail, but a string of only whitespace passes.
        if (string.IsNullOrEmpty(value))
        {
            var exception = new System.ArgumentNullException(parameterName, message);
            Logger.Error(StringResolver.ResolveString(-1736856976) + parameterName + StringResolver.ResolveString(-1736857174) + message + StringResolver.ResolveString(-1736853839), exception);
            throw exception;
        }
    }
}
