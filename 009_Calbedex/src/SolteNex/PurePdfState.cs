namespace SolteNex
{
    /// <summary>
    /// The configured output of a drawing (config key PurePdfState): besides PDF, the model file
    /// too, or the model file only (the state in which the older exporters leave images out).
    /// </summary>
    public enum PurePdfState
    {
        BothPdfAndRvt = 1,
        OnlyRvt = 2
    }
}
