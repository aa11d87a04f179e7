/*
 * Reads a CXF text file line by line and turns each recognised record into drawing entities
 * through Program.LayerMng and Program.PromptMng. Each record starts with a keyword line (MAPPA,
 * BORDO, LINEA, DIVIDENTI, TESTO, FIDUCIALE, SIMBOLO or RIFERIMENTO_RASTER, most of them also
 * accepted with a trailing backslash). The matching branch then consumes a fixed or counted run of
 * value lines in order. The scale from MAPPA, and the height and rotation from the latest BORDO or
 * TESTO, persist across records, so record order affects how text is sized. In each branch the
 * layer is created before the entity is added to it, and Regen and ZoomExtents are called once
 * after the whole file is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using AnJobs;

namespace Norrimex 
{
    /// <summary>
    /// Holds only the static import routine; everything it draws goes through the static Program
    /// managers.
    /// </summary>
    class AnCxfMng
    {
        //----- IMPORTAZIONE FILE CXF -----++
        public static bool ImportCxfFile(string csFilePath)
        {
            // A missing path returns false before anything is drawn; any existing file returns
            // true once the loop ends, whatever records it held.
            if (!File.Exists(csFilePath))
            {
                return false;
            }

            // These receive out values from the layer creation and polyline calls; the values are
            // not read afterwards.
            long lo;
            long lpVertices;
            using (StreamReader pStreamReader = new StreamReader(csFilePath))
            {
                string item;
                // These are shared across records: dScale is set by MAPPA, while dHeight and
                // dRotation are overwritten by BORDO and TESTO and reused unchanged by FIDUCIALE,
                // staying 0 if neither came earlier.
                double dRotation = 0; ;
                double dHeight = 0;
                double dScale = 0;
                // Lines that match no keyword are read and ignored, so only keyword lines start a
                // record; reading stops at an EOF line or at the end of the stream.
                while ((item = pStreamReader.ReadLine()) != null)
                {
                    if (item == "EOF")
                    {
                        break;
                    }
                    if (item == "MAPPA")
                    {

                        // The line after MAPPA is skipped, and the next one holds the scale that
                        // later shrinks text heights.
                        pStreamReader.ReadLine();
                        item = pStreamReader.ReadLine();
                        dScale = Norrimex.AnUtility.ConvertToDouble(item);
                    }
                    else if (item == "BORDO" || item == "BORDO\\")
                    {
                        List<AnPoint3d> anPoint3ds = new List<AnPoint3d>();
                        string csBorderName = pStreamReader.ReadLine();
                        item = pStreamReader.ReadLine();
                        dHeight = Norrimex.AnUtility.ConvertToDouble(item);
                        if (dScale != 0)
                        {
                            // The height is divided by 10000 / scale; with scale 1000 the divisor
                            // is 10, so a height of 20 becomes 2. A scale of 0, as before any
                            // MAPPA record, leaves the height unscaled.
                            dHeight /= 10000 / dScale;
                        }

                        item = pStreamReader.ReadLine();
                        dRotation = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        double exES = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        double nyES = Norrimex.AnUtility.ConvertToDouble(item);
                        // The label anchor is moved by the height along the direction (sin r, -cos
                        // r), with r in radians as Math.Cos and Math.Sin expect; for r = 0 and
                        // height 2 the point moves 2 down in Y, and for r = π/2 it moves 2 along
                        // +X.
                        double dShiftY = - (Math.Cos(dRotation) * dHeight);
                        double dShiftX = Math.Sin(dRotation) * dHeight;
                        exES += dShiftX;
                        nyES += dShiftY;
                        // Two lines are skipped, followed by the count of further lines to skip
                        // and then the vertex count.
                        pStreamReader.ReadLine();
                        pStreamReader.ReadLine();
                        item = pStreamReader.ReadLine();
                        long nSkippedLines = (long)Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        long nVertices = (long)Norrimex.AnUtility.ConvertToDouble(item);
                        long li = 0;
                        for (li = 0; li < nSkippedLines; li++)
                        {
                            pStreamReader.ReadLine();
                        }
                        li = 0;
                        for (li = 0; li < nVertices; li++)
                        {
                            item = pStreamReader.ReadLine();
                            double exE = Norrimex.AnUtility.ConvertToDouble(item);
                            item = pStreamReader.ReadLine();
                            double nyE = Norrimex.AnUtility.ConvertToDouble(item);
                            anPoint3ds.Add(new AnPoint3d(exE, nyE, 0.0));
                            // From the second vertex on, a point equal to the first one ends
                            // reading; that closing point has already been added, so the polyline
                            // ends where it started.
                            if (li > 0)
                            {
                                if (anPoint3ds[0].X == exE && anPoint3ds[0].Y == nyE)
                                {
                                    break;
                                }
                            }
                        }
                        // The '+' test comes first, so a name holding both '+' and STRADA goes to
                        // FABBRICATO; only the fallback case also writes the name as text on
                        // BORDO_TESTO at the shifted anchor.
                        if (csBorderName.Contains("+"))
                        {
                            Program.LayerMng.Create("FABBRICATO", 1, out lo);
                            Program.PromptMng.AddPolyline(anPoint3ds, "FABBRICATO", false, out double dLength, out lpVertices, false);
                        }
                        else if (csBorderName.Contains("STRADA"))
                        {
                            Program.LayerMng.Create("STRADA", 2, out lo);
                            Program.PromptMng.AddPolyline(anPoint3ds, "STRADA", false, out double dLength, out lpVertices, false);
                        }
                        else
                        {
                            Program.LayerMng.Create("BORDO", -1, out lo);
                            Program.LayerMng.Create("BORDO_TESTO", 4, out lo);
                            Program.PromptMng.AddPolyline(anPoint3ds, "BORDO", false, out double dLength, out lpVertices, false);
                            Program.PromptMng.AddText(csBorderName, exES, nyES, 0.0, dHeight, dRotation, "BORDO_TESTO", out long alTxtId);
                        }
                    }
                    else if (item == "LINEA\\" || item == "LINEA")
                    {
                        item = pStreamReader.ReadLine();
                        // The first value is passed to AddLine as an integer after the layer name.
                        // The second value is the vertex count; consecutive vertices are joined by lines.
                        int nColorIndex = (int)Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        long nVertices = (long)Norrimex.AnUtility.ConvertToDouble(item);
                        // The layer is created even when the vertex count is 0 or 1, in which case
                        // no line is drawn.
                        Program.LayerMng.Create("LINEA", 7, out lo);
                        long nLineId = 0;
                        double startX = 0;
                        double startY = 0;
                        double endX = 0;
                        double endY = 0;
                        for (long lv = 0; lv < nVertices; lv++)
                        {
                            item = pStreamReader.ReadLine();
                            endX = Norrimex.AnUtility.ConvertToDouble(item);
                            item = pStreamReader.ReadLine();
                            endY = Norrimex.AnUtility.ConvertToDouble(item);
                            // Each vertex after the first closes a segment from the previous one,
                            // so n vertices yield n - 1 separate lines, for example 3 vertices
                            // give 2 lines; startX and startY carry the previous vertex between
                            // iterations.
                            if (lv > 0)
                            {
                                Program.PromptMng.AddLine(startX, startY, 0, endX, endY, 0, "LINEA", nColorIndex, "", out nLineId, false);
                            }
                            startX = endX;
                            startY = endY;
                        }
                    }
                    else if (item == "DIVIDENTI\\" || item == "DIVIDENTI")
                    {
                        List<AnPoint3d> anPoint3ds1 = new List<AnPoint3d>();
                        item = pStreamReader.ReadLine();
                        long nVertices = (long)Norrimex.AnUtility.ConvertToDouble(item);
                        // The shared lpVertices variable serves as the loop counter here; every
                        // declared vertex is kept, with no closing check as in BORDO, and the
                        // polyline is added only after all of them are read.
                        for (lpVertices = 0; lpVertices < nVertices; lpVertices++)
                        {
                            item = pStreamReader.ReadLine();
                            double exE1 = Norrimex.AnUtility.ConvertToDouble(item);
                            item = pStreamReader.ReadLine();
                            double nyE1 = Norrimex.AnUtility.ConvertToDouble(item);
                            anPoint3ds1.Add(new AnPoint3d(exE1, nyE1, 0.0));
                        }
                        Program.LayerMng.Create("DIVIDENTI", 7, out lo);

                        Program.PromptMng.AddPolyline(anPoint3ds1, "DIVIDENTI", false, out double dLength, out long alElementId, false);
                    }
                    else if (item == "TESTO\\" || item == "TESTO")
                    {
                        string csText = pStreamReader.ReadLine();
                        // TrimEnd with an empty character array removes trailing white space.
                        csText = csText.TrimEnd(new char[0]);
                        item = pStreamReader.ReadLine();
                        dHeight = Norrimex.AnUtility.ConvertToDouble(item);
                        if (dScale != 0)
                        {
                            dHeight /= 10000 / dScale;
                        }
                        item = pStreamReader.ReadLine();
                        dRotation= Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        double dStartX = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();

                        double dStartY = Norrimex.AnUtility.ConvertToDouble(item);
                        // This is the same anchor shift as in BORDO: with height 3 and rotation 0
                        // the start point moves to Y - 3, after the height has been scaled by
                        // dScale as above.
                        double dRadialDist = -(Math.Cos(dRotation) * dHeight);
                        double dHorizDist = Math.Sin(dRotation) * dHeight;
                        dStartX += dHorizDist;
                        dStartY += dRadialDist;
                        Program.LayerMng.Create("TESTO", 7, out lo);
                        Program.PromptMng.AddText(csText, dStartX, dStartY, 0.0, dHeight, dRotation, "TESTO", out long alTxtId);
                    }
                    else if (item == "FIDUCIALE" || item == "FIDUCIALE\\")
                    {
                        string csName = pStreamReader.ReadLine();
                        csName = csName.TrimEnd(new char[0]);
                        // The layout is the name, one skipped line, X, Y, then two more skipped
                        // lines.
                        pStreamReader.ReadLine();
                        string csPosX = pStreamReader.ReadLine();
                        double dPosX = Norrimex.AnUtility.ConvertToDouble(csPosX);
                        string csPosY = pStreamReader.ReadLine();
                        double dPosY = Norrimex.AnUtility.ConvertToDouble(csPosY);
                        pStreamReader.ReadLine();
                        pStreamReader.ReadLine();
                        Program.LayerMng.Create("FIDUCIALE", 3, out lo);
                        // No height or rotation is read for this record; the text uses the values
                        // left by the latest BORDO or TESTO, or 0 before either.
                        Program.PromptMng.AddText(csName, dPosX, dPosY, 0.0, dHeight, dRotation, "FIDUCIALE", out long alTxtId);
                    }
                    else if (item == "SIMBOLO" || item == "SIMBOLO\\")
                    {
                        // SIMBOLO records are consumed as four lines and draw nothing.
                        for (long i = 0; i < 4; i++)
                        {
                            pStreamReader.ReadLine();
                        }
                    }
                    else if (item == "RIFERIMENTO_RASTER")
                    {
                        // Eight value lines follow the image path; the last two are parsed but
                        // their values are discarded.
                        string csImagePath = pStreamReader.ReadLine();
                        item = pStreamReader.ReadLine();
                        double dx = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        double dy = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        double dRotation1 = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        double dXAxisRotation = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        double dYAxisRotation = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        double dZAxisRotation = Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        Norrimex.AnUtility.ConvertToDouble(item);
                        item = pStreamReader.ReadLine();
                        Norrimex.AnUtility.ConvertToDouble(item);
                        AnPoint3d anPoint3d = new AnPoint3d(dx, dy, 0);
                        Program.LayerMng.Create("RIFERIMENTO_RASTER", 7, out lo);
                        // The image is inserted at (dx, dy) with both scale arguments set to 1;
                        // orientation is applied only when insertion reports success, since it
                        // needs the new image id.
                        bool bInserted = Program.PromptMng.InsertRasterImage(csImagePath, anPoint3d, "RIFERIMENTO_RASTER", 1, 1, out long alImageId);
                        if (bInserted)
                        {
                            Program.PromptMng.SetImageOrientation(alImageId, dx, dy, dRotation1, dXAxisRotation, dYAxisRotation, dZAxisRotation);
                        }
                    }
                }
            }
            // This is done once after all records so the view reflects everything that was drawn.
            Program.PromptMng.Regen();
            Program.PromptMng.ZoomExtents();
            return true;
        }

    }
}
