using System;

internal sealed partial class SheetExporter
{
    public sealed partial class ViewExportStep
    {
        /// <summary>
        /// Thrown by the geometry export when an element cannot be read (its id and the failure in
        /// the message).
        /// </summary>
        internal sealed class ElementReadException : Exception
        {
            public ElementReadException(string message) : base(message)
            {
            }
        }
    }
}
