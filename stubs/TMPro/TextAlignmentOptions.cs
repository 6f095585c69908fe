// Stand-in for TMPro.TextAlignmentOptions: TextMeshPro text alignment values.
namespace TMPro
{
    /// <summary>
    /// Holds only some of TextMeshPro's alignment values.
    /// </summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        TopJustified = 264,
        Left = 513,
        Center = 514,
        Right = 516,
        Justified = 520,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028,
        Midline = 8194,
        Baseline = 4098,
        MidlineLeft = 8193,
        MidlineRight = 8196,
        Capline = 16386,
        CaplineLeft = 16385,
        CaplineRight = 16388
    }
}
