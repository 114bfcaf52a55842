/*
 * Maps server error messages to typed client exceptions. The message has its digits stripped, then
 * must equal one of two known code lists exactly, so "MPDT17" matches but "Error MPDT" does not. A
 * match throws the corresponding exception, and any other message returns normally.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    internal abstract class KnownServerException : ClientExceptionBase
    {
        /// <summary>
        /// Matches each run of one or more digits, so "CORRUPT_IFC_FILE42" reduces to
        /// "CORRUPT_IFC_FILE".
        /// </summary>
        private const string RegexPattern = @"[0-9]{1,}";
        private static readonly List<string> s_changesDuringUploadErrorMsgList = new()
        {
            "MPDT"
            , "MODELRECORDACCESS"
            , "CORRUPT_IFC_FILE"
            , "DISPOSED_MODELCHECK_COPY_DUPLICATIONS"
        };

        private static readonly List<string> s_uploadInProgressErrorMsgList = new()
        {
            "ALREADY_UPLOADING_MODEL"
        };

        public static void CheckKnownServerException(
              string exceptionMsg
            , XElement command
            , string url)
        {
            // Digits are removed only for matching; the thrown exception still carries the
            // original message.
            var formattedExceptionMsg = Regex.Replace(
                  exceptionMsg
                , RegexPattern
                , string.Empty);
            // Runs before the upload-in-progress check, and because the lists share no entry, at
            // most one of the two throws.
            CheckKnownChangeDuringUploadExceptions(
                  formattedExceptionMsg
                , exceptionMsg
                , command
                , url);

            CheckKnownUploadInProgressExceptions(
                  formattedExceptionMsg
                , exceptionMsg
                , command
                , url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(
              string formattedMsg
            , string exceptionMsg
            , XElement command
            , string url)
        {
            // Contains uses ordinal, case-sensitive string equality, so "mpdt" would not match.
            if (s_changesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                throw new ChangeDuringUploadException(
                      exceptionMsg
                    , command
                    , url);
            }
        }

        private static void CheckKnownUploadInProgressExceptions(
              string formattedMsg
            , string exceptionMsg
            , XElement command
            , string url)
        {
            if (s_uploadInProgressErrorMsgList.Contains(formattedMsg))
            {
                throw new UploadInProgressException(
                      exceptionMsg
                    , command
                    , url);
            }
        }
    }
}
