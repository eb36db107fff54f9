namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Fill styles of a simple fill symbol.
    /// </summary>
    public enum alrinorFillSymbolStyle : int
    {
        alrinorFillSymbolStyleSolid = 0,
        alrinorFillSymbolStyleChess,
        alrinorFillSymbolStyleGridInverted,
        alrinorFillSymbolStyleGrid,
        alrinorFillSymbolStyleCircles,
        alrinorFillSymbolStyleTriangles,
        alrinorFillSymbolStyleDiamonds,
        alrinorFillSymbolStyleHorizontalLines,
        alrinorFillSymbolStyleHorizontalLinesDashed,
        alrinorFillSymbolStyleVerticalLines,
        alrinorFillSymbolStyleVerticalLinesDashed,
        alrinorFillSymbolStyleLinesUp,
        alrinorFillSymbolStyleLinesUpDashed,
        alrinorFillSymbolStyleLinesDown,
        alrinorFillSymbolStyleLinesDownDashed,
        alrinorFillSymbolStyleL,
        alrinorFillSymbolStyleDiagonalCross,
        alrinorFillSymbolStyleForwardDiagonal,
        alrinorFillSymbolStyleRectangleCross,
        alrinorFillSymbolStyleR,
        alrinorFillSymbolStyleBackwardDiagonal,
        alrinorFillSymbolStyleRectangleStippling,
        alrinorFillSymbolStyleZ,
        alrinorFillSymbolStyleCross,
        alrinorFillSymbolStylePictureFill,
        alrinorFillSymbolStyleVerticalStipple
    }

    /// <summary>
    /// Point styles of a simple point symbol.
    /// </summary>
    public enum alrinorPointSymbolStyle : int
    {
        alrinorPointSymbolStyleCircles = 0,
        alrinorPointSymbolStyleCirclesWithOutline
    }

    /// <summary>
    /// Line styles of a simple line symbol.
    /// </summary>
    public enum alrinorLineSymbolStyle : int
    {
        alrinorLineSymbolStyleSolid = 0
    }

    /// <summary>
    /// Text styles of a text symbol.
    /// </summary>
    public enum alrinorTextSymbolStyle : int
    {
        alrinorTextSymbolStyleNormal = 0
    }
}
