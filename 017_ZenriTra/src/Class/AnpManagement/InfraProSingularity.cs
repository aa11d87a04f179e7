/*
 * Carries two settable string properties, a class and a label, with no logic of its own, checks,
 * defaults or other members.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcCol = Autodesk.AutoCAD.Colors;
using Exception = System.Exception;
using ZenriTra.Class.AnpBase;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra.Class.AnpManagement
{
  public class InfraProSingularity
  {
    public string InClass { get; set; }
    public string InLabel { get; set; }
  }
}
