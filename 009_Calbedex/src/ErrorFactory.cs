/*
 * Turns a numeric error code and three text parts into one of eight ConstantsBase subclasses
 * carrying a formatted message, or null when the code maps to none.
 */
using System;
using ag = ExportErrorCode;

internal static class ErrorFactory
{
    public static ConstantsBase Create(int code, string context, string message, string details)
    {
        ag errorCode;
        // Enum.TryParse accepts a numeric string even if it matches no named member, so unlisted
        // codes reach the switch's default case.
        if (!Enum.TryParse<ag>(code.ToString(), out errorCode))
        {
            return null;
        }

        // Code, context, message and details fill the format in that order.
        string text = string.Format(StringTable.kjf(1874135046), new object[] { code, context, message, details });

        switch (errorCode)
        {
            case ag.AccessViolation:
                return new Defaults(text);
            case ag.MissingDll:
                return new ConfigKeys(text);
            case ag.ExportAborted:
                return new PlaceholderText(text);
            case ag.Timeout:
                return new ConstantsHolder(text);
            case ag.OutOfMemoryException:
                return new DefaultLabels(text);
            case ag.FaultyOrNoTextureMesh:
                return new DefaultConfig(text);
            case ag.PasswordProtection:
                return new ConstantHolder(text);
            case ag.AesDescription:
                return new ReportKeys(text);
            // Unmapped codes, including named members without a case, return null like a failed
            // parse.
            default:
                return null;
        }
    }
}
