/*
 * Enumerates font styles as every combination of bold, italic and underline, and brush fill styles
 * for drawing.
 */
namespace GraphABC
{
    public enum FontStyleType
    {
        fsNormal,
        fsBold,
        fsItalic,
        fsBoldItalic,
        fsUnderline,
        fsBoldUnderline,
        fsItalicUnderline,
        fsBoldItalicUnderline
    }
       public enum BrushStyleType : int
    {
        bsSolid,
        bsClear,
        bsHatch,
        bsGradient,
        bsNone
    }
}
