internal sealed partial class PaperSize
{
    /// <summary>
    /// Width and height in portrait orientation, with the origin at 0,0. Each size's width equals
    /// the next larger size's height, for example A1 width 1684 equals A2 height 1684.
    /// </summary>
    public static readonly PaperSize A0 = new PaperSize(2384f, 3370f);

    public static readonly PaperSize A1 = new PaperSize(1684f, 2384f);

    public static readonly PaperSize A2 = new PaperSize(1191f, 1684f);

    public static readonly PaperSize A3 = new PaperSize(842f, 1191f);

    public static readonly PaperSize A4 = new PaperSize(595f, 842f);

    public static readonly PaperSize A5 = new PaperSize(420f, 595f);

    public static readonly PaperSize A6 = new PaperSize(298f, 420f);

    public static readonly PaperSize A7 = new PaperSize(210f, 298f);

    public static readonly PaperSize A8 = new PaperSize(147f, 210f);

    public static readonly PaperSize A9 = new PaperSize(105f, 147f);

    public static readonly PaperSize A10 = new PaperSize(74f, 105f);

    /// <summary>
    /// Edges of the sheet; Width and Height are right minus left and bottom minus top.
    /// </summary>
    public float left;

    public float top;

    public float right;

    public float bottom;

    public float scale;

    private int rotation;

    public PaperSize(float left, float top, float right, float bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public PaperSize(float width, float height)
        : this(0f, 0f, width, height)
    {
    }

    public PaperSize(float left, float top, float right, float bottom, int rotation)
        : this(left, top, right, bottom)
    {
        this.rotation = rotation;
    }

    public int GetRotation()
    {
        return rotation;
    }

    /// <summary>
    /// Only an input of exactly 90, 180 or 270 is kept. Every other value becomes 0, including 0,
    /// 360 and 450, even though 450 % 360 is 90.
    /// </summary>
    public void SetRotation(int value)
    {
        rotation = value % 360;
        if (value != 90)
        {
            switch (value)
            {
            default:
                rotation = 0;
                break;
            case 180:
            case 270:
                break;
            }
        }
    }

    public float Width()
    {
        return right - left;
    }

    public float Height()
    {
        return bottom - top;
    }

    /// <summary>
    /// Swaps the axes so that width and height trade places, and adds 90 degrees of rotation. For
    /// example, A4 (0,0,595,842) becomes (0,0,842,595) with rotation 90. A rotation of 270 plus 90
    /// gives 360, which SetRotation resets to 0.
    /// </summary>
    public PaperSize Transposed()
    {
        float top = this.top;
        float left = this.left;
        PaperSize paperSize = new PaperSize(top, left, bottom, right);
        paperSize.SetRotation(rotation + 90);
        return paperSize;
    }
}
