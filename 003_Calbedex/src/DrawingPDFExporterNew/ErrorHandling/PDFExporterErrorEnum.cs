/*
 * Negative numeric error codes, -101 and -102, for PDF export failures.
 */
namespace DrawingPDFExporterNew.ErrorHandling
{
    internal enum PDFExporterErrorEnum
    {
        FaultyOrNoTextureMesh = -101,

        OutOfMemoryException = -102
    }
}
