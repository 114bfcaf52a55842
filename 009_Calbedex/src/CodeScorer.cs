internal sealed partial class CodeScorer
{
    private readonly int baseScore;
    private int hits;
    private int misses;
    
    public CodeScorer(int guidVersion, int version)
    {
        // Base score weights guidVersion by 38 and version by 9; for example 1 and 2 give 56.
        baseScore = 38 * guidVersion + 9 * version;
    }

    public int GetScore(UploadStage stage)
    {
        switch (stage)
        {
            case UploadStage.Generic: return 0;
            
            case UploadStage.Concrete: return 5;
            
            case UploadStage.Metal:
            case UploadStage.Wood:
            case UploadStage.Masonry:
            case UploadStage.PrecastConcrete:
            case UploadStage.Aluminum:
                // Structural types share a base of 10 plus a per-type part from GetProgressShare with 75.
                return 10 + GetProgressShare(stage, 75);
            
            case UploadStage.Glass: return 85;
            case UploadStage.Polymer: return 90;
        }

        // Types not listed score the same as Generic.
        return 0;
    }

    /// <summary>
    /// The part of the range that the files done make of all files: a model (a hit) weighs 38 and
    /// a drawing (a miss) 9, as the base score counts them.
    /// </summary>
    private int GetProgressShare(UploadStage stage, int range)
    {
        return baseScore > 0 ? range * (38 * hits + 9 * misses) / baseScore : 0;
    }

    public void IncrementHits()
    {
        hits++;
    }

    public void IncrementMisses()
    {
        misses++;
    }
}
