/*
 * Declares P/Invoke bindings to exports of the native Triangulation.dll and loads STL meshes as
 * drawing faces. The exports use the cdecl convention and are bound by their exported entry names,
 * one by ordinal; only TrTriangulate marshals its string as ANSI. LoadStl reads every triangle of
 * an STL file, converts it to three Point3d vertices and draws all faces on a layer in one call,
 * reporting failure through LastError.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Runtime.InteropServices;

namespace ZenriTra
{
    internal class AnpTrianglesMng
    {
        /// <summary>
        /// Holds the message of the last exception caught in LoadStl; a later success does not
        /// clear it.
        /// </summary>
        public static string LastError { get; internal set; }
        
        /// <summary>
        /// in parameters are passed by reference and read-only on the managed side.
        /// </summary>
        [DllImport("Triangulation.dll", EntryPoint = "?TrAddSeg@@YA_NAEBN000@Z", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern bool TrAddSeg(in double x1, in double y1, in double x2, in double y2);
        [DllImport("Triangulation.dll", EntryPoint = "?TrCreate@@YAXHH@Z", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void TrCreate(int nPoints, int nSegs);
        [DllImport("Triangulation.dll", EntryPoint = "?TrDispose@@YAXXZ", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void TrDispose();
        [DllImport("Triangulation.dll", EntryPoint = "?TrSetPoint@@YAXHNNN@Z", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void TrSetPoint(int nPoint, double dX, double dY, double dZ);
        [DllImport("Triangulation.dll", EntryPoint = "?TrSetSeg@@YAXHHH@Z", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void TrSetSeg(int nPoint, int n1, int n2);
        /// <summary>
        /// CharSet.Ansi makes the parameter string reach native code as single-byte characters.
        /// </summary>
        [DllImport("Triangulation.dll", EntryPoint = "?TrTriangulate@@YAHPEAD@Z", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int TrTriangulate(string csParams);
        [DllImport("Triangulation.dll", EntryPoint = "?TrGetPointIndex@@YAHAEBN0@Z", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int TrGetPointIndex(in double x1, in double y1);
        /// <summary>
        /// The three ref doubles receive the coordinates of one vertex of one triangle.
        /// </summary>
        [DllImport("Triangulation.dll", EntryPoint = "?TrGetVtxTriangleAt@@YAXHHAEAN00@Z", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void TrGetVtxTriangleAt(int nTrng, int nVtx, ref double dX, ref double dY, ref double dZ);
        [DllImport("Triangulation.dll", EntryPoint = "?TrGetTrianglesCount@@YAHXZ", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int TrGetTrianglesCount();
        [DllImport("Triangulation.dll", EntryPoint = "?TrDeleteContents@@YAXXZ", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void TrDeleteContents();
        [DllImport("Triangulation.dll", EntryPoint = "?TrReport@@YAXXZ", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void TrReport();
        /// <summary>
        /// Bound by export ordinal instead of name; the result is a raw native pointer.
        /// </summary>
        [DllImport("Triangulation.dll", EntryPoint = "#2", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern IntPtr CTriangleComp();
        [DllImport("Triangulation.dll", EntryPoint = "?Create@CTriangleComp@@QEAAXHH@Z", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void Create(int nPoints, int nSegs);
        /// <summary>
        /// Returns true after drawing; any exception from reading, converting or drawing returns
        /// false with the message in LastError, and since DrawFaces runs last, a read failure draws
        /// nothing.
        /// </summary>
        internal static bool LoadStl(string csLayer, string csFile)
        {
            try
            {
                STL_Tools.STLReader codec = new(csFile);
                STL_Tools.TriangleMesh[] Triangles = codec.ReadFile();
                List<List<Point3d>> faces = new();
                foreach (STL_Tools.TriangleMesh triangle in Triangles)
                {
                    List<Point3d> face = new();
                    // Vertices are added in file order vert1, vert2, vert3, so each face keeps the
                    // winding of the STL triangle.
                    face.Add(new Point3d(Convert.ToDouble(triangle.vert1.X), Convert.ToDouble(triangle.vert1.Y), Convert.ToDouble(triangle.vert1.Z)));
                    face.Add(new Point3d(Convert.ToDouble(triangle.vert2.X), Convert.ToDouble(triangle.vert2.Y), Convert.ToDouble(triangle.vert2.Z)));
                    face.Add(new Point3d(Convert.ToDouble(triangle.vert3.X), Convert.ToDouble(triangle.vert3.Y), Convert.ToDouble(triangle.vert3.Z)));
                    faces.Add(face);
                }

                // All faces are drawn on csLayer in a single call.
                AnpPromptMng.DrawFaces(csLayer, faces);
                return true;
            }
            catch(Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
    }
}
