using System.Text;

//----------------------------------------------------------------------------------------------
// file:    GeneralUtils.cs
// brief:   Various methods that do not fit into the other Utils classes.
//----------------------------------------------------------------------------------------------

//==============================================================================================
/// <summary>
/// class   TextHelper
/// brief   Various methods that do not fit into the other Utils classes.
/// </summary>
//==============================================================================================
internal sealed class TextHelper
{
    //   Ensure correct sorting of strings containing numbers (e.g. BO-2.2> BO-2.10.)
    //----------------------------------------------------------------------
    public static string SplitAndPadNumbers(string e)
    {
        // Null and empty input are returned unchanged.
        if (string.IsNullOrEmpty(e)) return e;

        StringBuilder sb = null;
        int k, start = 0;

        // Runs of digits and non-digits are split wherever the kind of character changes; each
        // finished run is appended through AppendPadded.
        bool wasNumber = char.IsNumber(e[0]);
        for (k = 1; k != e.Length; k++)
        {
            bool isNumber = char.IsNumber(e[k]);

            if (wasNumber != isNumber)
            {
                // The run covers positions start through k - 1 inclusive.
                AppendPadded(ref sb, e, start, k - 1, wasNumber);
                start  = k;
                wasNumber = isNumber;
            }
        }

        // Nothing changed
        if (sb == null && !wasNumber) return e;

        // The last run ends at e.Length - 1, because the loop exits with k equal to e.Length.
        AppendPadded(ref sb, e, start, k - 1, wasNumber);

        return sb.ToString();
    }
    //   Append a segment, numbers are padded to ten digits
    //----------------------------------------------------------------------
    private static void AppendPadded(ref StringBuilder e, string o, int h, int n, bool isNumber)
    {
        if (e == null)
            e = new StringBuilder(o.Length + 10);

        // p is the run length. For example, "2" (p = 1) becomes "0000000002", so "2" sorts before
        // "10" in a plain string comparison.
        int p = n - h + 1;

        if (isNumber)
        {
            // Runs of ten or more digits are left unpadded, so numbers of that length no longer
            // sort by value.
            if (p < 10)
                e.Append(new string('0', 10 - p));
        }

        e.Append(o.Substring(h, p));
    }
    //   Compute the combined hash from an array of hashes
    //----------------------------------------------------------------------
    public static int CombineHash(int[] e)
    {
        // A single hash is returned as it is, so combining one value never changes it.
        if (e.Length == 1) return e[0];

        int o = 17;

        // The seed 17 and the factor 23 make the result depend on the order of the hashes;
        // arithmetic wraps on overflow in an unchecked context.
        foreach (int hash in e)
            o = o * 23 + hash;

        return o;
    }
}
