using System;

public partial class XmlDataSerializer
{
    /// <summary>
    /// A value that cannot be read as the type asked for, or a malformed message.
    /// </summary>
    public sealed class ConversionException : Exception
    {
        public ConversionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A value that is required and absent.
    /// </summary>
    public sealed class MissingNodeException : Exception
    {
        public MissingNodeException(string message) : base(message)
        {
        }
    }
}
