namespace Calbedex.Plugins.Core.Exceptions;

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

/// <summary>
/// The base class for server base exceptions;
/// </summary>
internal abstract class KnownServerException : ServerExceptionBase
{

    /// <summary>
    /// Strips volatile parts before matching: an AtTimeStamp clause ending in Z, an Err or ErrNo
    /// element holding a possibly negative integer, and a leading generic "Unhandled exception;
    /// General Error;" prefix.
    /// </summary>
    private static readonly string regex;
    private static readonly List<string> s_ChangesDuringUploadErrorMsgList;
    private static readonly List<string> s_UploadInProgressErrorMsgList;

    /// <summary>
    /// Initializes static members of the <see cref="KnownServerException"/> class.
    /// </summary>
    static KnownServerException()
    {
        regex = @"( AtTimeStamp = '.*Z',)|(<(E|e)rr((N|n)o)?>-?\d+<\/(E|e)rr((N|n)o)?>)|(^Unhandled exception; General Error;)";
        // Compared for exact, case-sensitive equality with the stripped message, so any extra text
        // or different wording will not match.
        s_ChangesDuringUploadErrorMsgList = new List<string>
        {
            "Changes during Upload Please try again!",
            "Upload is already in progress",
            "You already uploaded revisions from another client",
            "409 CONFLICT",
        };

        // Same exact-match rule as the list above.
        s_UploadInProgressErrorMsgList = new List<string> { "Server busy in the meantime" };
    }

    /// <summary>
    /// Checks the known server exception.
    /// </summary>
    /// <param name="exceptionMsg">The exception MSG.</param>
    /// <param name="command">The command.</param>
    /// <param name="url">The URL.</param>
    /// <exception cref="ChangeDuringUploadException">Thrown if a server change was made during upload</exception>
    /// <exception cref="UploadInProgressException">Thrown if the server was already busy</exception>
    public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
    {
        // Matching uses the stripped text, while the thrown exception carries the original message
        // unchanged.
        string formattedErrorMsg = Regex.Replace(exceptionMsg, regex, string.Empty);

        // Change-during-upload is checked first; since both check methods throw, a message in both
        // lists would become ChangeDuringUploadException.
        CheckKnownChangeDuringUploadExceptions(formattedErrorMsg, exceptionMsg, command, url);
        // Returns normally when neither list matches, leaving the caller to handle the error as
        // unknown.
        CheckKnownUploadInProgressExceptions(formattedErrorMsg, exceptionMsg, command, url);
    }

    /// <summary>
    /// Checks the known revision change exceptions.
    /// </summary>
    /// <param name="formattedMsg">The formatted MSG.</param>
    /// <param name="exceptionMsg">The exception MSG.</param>
    /// <param name="command">The command.</param>
    /// <param name="url">The URL.</param>
    /// <exception cref="ChangeDuringUploadException">Throws if a server change was made during upload error</exception>
    private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
    {
        if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
        {
            throw new ChangeDuringUploadException(exceptionMsg, command, url);
        }
    }

    /// <summary>
    /// Checks the known upload in progress exceptions.
    /// </summary>
    /// <param name="formattedMsg">The formatted MSG.</param>
    /// <param name="exceptionMsg">The exception MSG.</param>
    /// <param name="command">The command.</param>
    /// <param name="url">The URL.</param>
    /// <exception cref="UploadInProgressException">Thrown if the server was already busy </exception>
    private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
    {
        if (s_UploadInProgressErrorMsgList.Contains(formattedMsg))
        {
            throw new UploadInProgressException(exceptionMsg, command, url);
        }
    }
}
