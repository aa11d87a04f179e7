using System.Collections.Generic;

namespace Norrimex
{
  // The rest of the standalone shell's menu (AnPaletteDrawRight, AnPaletteDrawFooter). Like the commands in
  // AnCadMenuController.cs they drove the LiteCAD canvas of the standalone window, which is gone: the drawing
  // commands do nothing; the footer toggles keep the state the footer shows.
  static partial class AnCadMenuController
  {
    static bool m_bViewGrid;
    static bool m_bViewOrtho;
    static bool m_bViewPolar;
    static bool m_bViewSpessLinea;
    static List<AnData> m_cSnapModesSet = new List<AnData>();

    static internal void Area()
    { }
    static internal void BlockDef()
    { }
    static internal void Color()
    { }
    static internal void DimAli()
    { }
    static internal void DimAngle()
    { }
    static internal void DimCoord()
    { }
    static internal void DimDia()
    { }
    static internal void DimLinear()
    { }
    static internal void DimRad()
    { }
    static internal void DimStyle()
    { }
    static internal void Dist()
    { }
    static internal void DraftingSettings()
    { }
    static internal void DrawHatch()
    { }
    static internal void DrawMultiline()
    { }
    static internal void DrawPoint()
    { }
    static internal void DrawText()
    { }
    static internal void EditCopy()
    { }
    static internal void EditErase()
    { }
    static internal void Explode()
    { }
    static internal void ImagesMng()
    { }
    static internal void InsertBlock()
    { }
    static internal void InsertEcw()
    { }
    static internal void InsertImage()
    { }
    static internal void InsertLayout()
    { }
    static internal void Join()
    { }
    static internal void Layers()
    { }
    static internal void LineType()
    { }
    static internal void LineWeight()
    { }
    static internal void MLineStyle()
    { }
    static internal void Move()
    { }
    static internal void Offset()
    { }
    static internal void Options()
    { }
    static internal void PntStyle()
    { }
    static internal void Property()
    { }
    static internal void Rasterize()
    { }
    static internal void Rotate()
    { }
    static internal void Scale()
    { }
    static internal void TextStyle()
    { }
    static internal void Trim()
    { }
    static internal void UnSelAll()
    { }

    static internal void ViewGrid()
    { m_bViewGrid = !m_bViewGrid; }
    static internal bool IsViewGrid()
    { return m_bViewGrid; }
    static internal void ViewOrtho()
    { m_bViewOrtho = !m_bViewOrtho; }
    static internal bool IsViewOrtho()
    { return m_bViewOrtho; }
    static internal void ViewPolar()
    { m_bViewPolar = !m_bViewPolar; }
    static internal bool IsViewPolar()
    { return m_bViewPolar; }
    static internal void ViewSpessLinea()
    { m_bViewSpessLinea = !m_bViewSpessLinea; }
    static internal bool IsVViewSpessLinea()
    { return m_bViewSpessLinea; }

    static internal void SetSnapModes(List<AnData> cSnapModes)
    { m_cSnapModesSet = new List<AnData>(cSnapModes); }
  }
}
