/*
 * Static entry points for drawing-file commands (new, load, save, save as, print), drawing shapes,
 * zooming, undo and redo, clipboard editing and snap modes. Every method here has an empty body
 * except two: SaveDwg always returns true, and LoadSnapModes hands back a new list.
 */
using System;
using System.Collections.Generic;
using System.Windows;



namespace Norrimex
{
  static partial class AnCadMenuController
  {
    static internal void NewDwg(string csFileName)
    { }
    static internal void LoadDwg()
    { }
    static internal Boolean SaveDwg()
    { return true; }
    static internal void SaveAsDwg()
    { }
    static internal void Print()
    { }



    static internal void DrawLine()
    { }
    static internal void DrawPolyLine()
    { }
    static internal void DrawCircle()
    { }
    static internal void DrawRettangolo()
    { }
    static internal void DrawPoligono()
    { }
    static internal void DrawArc()
    { }
    static internal void DrawEllisse()
    { }

    static public void ZoomSel(double dX, double dY, int nZoom)
    { }
    static internal void ZoomRT()
    { }
    static internal void ZoomObjects()
    { }
    static internal void ZoomPrev()
    { }
    static internal void ZoomIn()
    { }
    static internal void ZoomOut()
    { }

    static internal void Undo()
    { }
    static internal void Redo()
    { }
    static internal void SelAll()
    { }
    static internal void Cut()
    { }
    static internal void Copy()
    { }
    static internal void Paste()
    { }
    static internal void DeleteSelEntities()
    { }

    /// <summary>
    /// The out list is always a new, empty instance, so callers get a non-null list that holds no
    /// snap modes.
    /// </summary>
    static internal void LoadSnapModes(out System.Collections.Generic.List<AnData> m_cSnapModes)
    {
      m_cSnapModes = new System.Collections.Generic.List<AnData>();
    }
  }
}
