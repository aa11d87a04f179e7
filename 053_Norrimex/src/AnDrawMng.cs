/*
 * Creates, clears, shows, hides and locks the AutoCAD layers for the survey data (libretto), the
 * cadastral extract (estratto) and the proposal (proposta), and draws the entities that go on
 * them. Layer names, color indices and text heights come from Properties.Settings.Default, while
 * radii and some heights come from Program. Drawing goes through Program.PromptMng, layer work
 * through Program.LayerMng, and XData tagging through Program.Database. Drawing methods tag
 * entities with XData such as AN_POINT_NAME, and MovePoint and MoveStation later find those
 * entities by scanning a layer and matching that value. Most methods do their work inside a
 * document lock taken with LockDocument, and the grouped methods call the smaller ones inside
 * their own lock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Media.Media3D;

using Microsoft.Win32;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;


using Interop = System.Windows.Interop;

using DO = System.ComponentModel.DescriptionAttribute;

using UTY = Norrimex.AnUtility;

using DBX = Autodesk.AutoCAD.DatabaseServices;
using ED = Autodesk.AutoCAD.EditorInput;
using GEO = Autodesk.AutoCAD.Geometry;
using GI = Autodesk.AutoCAD.GraphicsInterface;
using AcG = Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;

#pragma warning disable 1591
namespace Norrimex
{
    public static partial class AnDrawMng
    {
        //--------------------------------------------------------
        public static void LayersCreate()
        {
            // Holds one lock across all three groups; each group method also locks on its own so
            // it can be called alone, and here those locks nest inside this one.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                LayersLibrettoCreate();
                LayersEstrattoCreate();
                LayersPropostaCreate();
            }
        }
        /// <summary>
        /// Creates the fourteen survey layers, each from a settings name paired with its settings
        /// color index, except the comment layer.
        /// </summary>
        public static void LayersLibrettoCreate()
        {
            long lId;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Each Create call gets the layer name from settings, a color index and an out id;
                // the same lId variable receives the id from every call.
                Program.LayerMng.Create(Properties.Settings.Default.LayerStazioni, Properties.Settings.Default.LayerStazioniColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerCerchiStazioni, Properties.Settings.Default.LayerCerchiStazioniColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerTestiStazioni, Properties.Settings.Default.LayerTestiStazioniColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerPunti, Properties.Settings.Default.LayerPuntiColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerCerchiPunti, Properties.Settings.Default.LayerCerchiPuntiColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerTestiPunti, Properties.Settings.Default.LayerTestiPuntiColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerPianoQuotato, Properties.Settings.Default.LayerPianoQuotatoColorIndex, out lId);
                // The comment layer takes the fixed color index 7 instead of a settings value,
                // unlike the other survey layers.
                Program.LayerMng.Create(Properties.Settings.Default.LayerCommenti, 7, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerPoligonali, Properties.Settings.Default.LayerPoligonaliColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerRILReteRilievo, Properties.Settings.Default.LayerReteRilievoColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerPoligoni, Properties.Settings.Default.LayerPoligoniColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerPoligoniTratt, Properties.Settings.Default.LayerPoligoniTrattColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerRILFiduciali, Properties.Settings.Default.LayerRILFiducialiColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerRILTriangoliPF, Properties.Settings.Default.LayerRILTriangoliPFColorIndex, out lId);
            }
        }
        //--------------------------------------------------------
        public static void LayersEstrattoCreate()
        {
            // Creates the seven extract layers: particles, lines, buildings, texts, labels, raster
            // and points.
            long lId;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Particles and lines share LayerCATAutoallestitoColorIndex, which the label layer
                // also uses; buildings have their own color setting.
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATAutoallestitoParticelle, Properties.Settings.Default.LayerCATAutoallestitoColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATAutoallestitoLinee, Properties.Settings.Default.LayerCATAutoallestitoColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATAutoallestitoFabbricati, Properties.Settings.Default.LayerCATAutoallestitoFabbrColorIndex, out lId);
                // Texts take the fixed color index 7, as do the raster and points layers below.
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATAutoallestitoTesti, 7, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATAutoallestitoLabel, Properties.Settings.Default.LayerCATAutoallestitoColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATAutoallestitoRaster, 7, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATAutoallestitoPunti, 7, out lId);
            }
        }
        //--------------------------------------------------------
        public static void LayersPropostaCreate()
        {
            // Creates the two proposal layers, one for outlines and labels and one for vertex
            // labels.
            long lId;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Both proposal layers share one color setting, so outlines and vertex labels
                // start in the same color.
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATProposta, Properties.Settings.Default.LayerCATPropostaColorIndex, out lId);
                Program.LayerMng.Create(Properties.Settings.Default.LayerCATPropostaPunti, Properties.Settings.Default.LayerCATPropostaColorIndex, out lId);
            }
        }
        //--------------------------------------------------------
        public static void AllLayersClear()
        {
            // Passing true to LayersEstrattoClear also empties the raster layer, so every layer
            // made by LayersCreate ends up without entities; the comment layer is left hidden and
            // the extract layers unlocked.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                LayersLibrettoClear();
                LayersEstrattoClear(true);
                LayersPropostaClear();
            }
        }
        //--------------------------------------------------------
        public static void LayersLibrettoClearExclusePoints()
        {
            // Empties the network, Poligonali, Poligoni, PoligoniTratt, fiducial and triangle
            // layers, but keeps stations, points, their circles and labels, elevation texts and
            // comments.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.Clear(Properties.Settings.Default.LayerRILReteRilievo);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerPoligonali);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerPoligoni);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerPoligoniTratt);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerRILFiduciali);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerRILTriangoliPF);
            }
        }
        //--------------------------------------------------------
        public static void LayersLibrettoClear()
        {
            // Empties all fourteen survey layers created by LayersLibrettoCreate.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.Clear(Properties.Settings.Default.LayerStazioni);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCerchiStazioni);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerTestiStazioni);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerPunti);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCerchiPunti);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerTestiPunti);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerPianoQuotato);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCommenti);
                // Hides the comment layer after emptying it; none of the visibility methods in
                // this class show it again, so comments drawn later by DrawPoint stay hidden until
                // something turns the layer on.
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCommenti, false);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerRILReteRilievo);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerPoligonali);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerPoligoni);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerPoligoniTratt);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerRILFiduciali);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerRILTriangoliPF);
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoClear(bool bClearRaster)
        {
            // Empties the extract layers; bClearRaster false keeps the raster layer's contents
            // while the vector layers are emptied.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Unlocks all seven extract layers first so a lock set earlier by
                // LayersEstrattoLocked(true) cannot block the clearing; they stay unlocked
                // afterwards, the raster layer included even when it is not cleared.
                LayersEstrattoLocked(false);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCATAutoallestitoParticelle);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCATAutoallestitoLinee);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCATAutoallestitoFabbricati);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCATAutoallestitoTesti);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCATAutoallestitoLabel);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCATAutoallestitoPunti);
                if (bClearRaster)
                    Program.LayerMng.Clear(Properties.Settings.Default.LayerCATAutoallestitoRaster);
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersPropostaClear()
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCATProposta);
                Program.LayerMng.Clear(Properties.Settings.Default.LayerCATPropostaPunti);
            }
        }
        #region Visible
        //--------------------------------------------------------
        public static void LayersLibrettoStazioniView(bool bView, bool bRegen)
        {
            // Each view method sets visibility on a group of layers; bRegen lets a caller change
            // several groups and regenerate once at the end.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Point, circle and label layers of stations switch together; their elevation
                // texts on LayerPianoQuotato are toggled by LayersLibrettoQuoteView instead.
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerStazioni, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCerchiStazioni, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerTestiStazioni, bView);
                // Regen runs inside the lock and after all visibility changes, so the display
                // reflects the whole group at once.
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //--------------------------------------------------------
        public static void LayersLibrettoPuntiView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Same three-layer grouping for survey points; their comment texts on
                // LayerCommenti are not affected.
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPunti, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCerchiPunti, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerTestiPunti, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //--------------------------------------------------------
        public static void LayersLibrettoFiducialiView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Fiducial entities and their triangle faces switch together.
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerRILFiduciali, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerRILTriangoliPF, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //--------------------------------------------------------
        public static void LayersLibrettoContorniView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                // This is the only method in the class that changes the visibility of
                // LayerPoligonali; LayersRilievoView leaves it out.
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPoligoni, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPoligoniTratt, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPoligonali, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //--------------------------------------------------------
        public static void LayersLibrettoCollStationView(bool bView, bool bRegen)
        {
            // Only LayerRILReteRilievo is affected.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerRILReteRilievo, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //--------------------------------------------------------
        public static void LayersLibrettoQuoteView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPianoQuotato, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoView(bool bView, bool bRegen)
        {
            // Shows or hides all seven extract layers, the raster included.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoParticelle, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoPunti, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoLinee, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoFabbricati, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoTesti, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoLabel, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoRaster, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoParticelleView(bool bRegen)
        {
            // Preset that shows particles, buildings and texts and hides points, lines, labels and
            // raster, whatever their current state.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoParticelle, true);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoPunti, false);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoLinee, false);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoFabbricati, true);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoTesti, true);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoLabel, false);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoRaster, false);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoLocked(bool bView)
        {
            // True locks all seven extract layers and false unlocks them, despite the parameter
            // name; LayersEstrattoClear calls it with false before clearing.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetLocked(Properties.Settings.Default.LayerCATAutoallestitoParticelle, bView);
                Program.LayerMng.SetLocked(Properties.Settings.Default.LayerCATAutoallestitoPunti, bView);
                Program.LayerMng.SetLocked(Properties.Settings.Default.LayerCATAutoallestitoLinee, bView);
                Program.LayerMng.SetLocked(Properties.Settings.Default.LayerCATAutoallestitoFabbricati, bView);
                Program.LayerMng.SetLocked(Properties.Settings.Default.LayerCATAutoallestitoTesti, bView);
                Program.LayerMng.SetLocked(Properties.Settings.Default.LayerCATAutoallestitoLabel, bView);
                Program.LayerMng.SetLocked(Properties.Settings.Default.LayerCATAutoallestitoRaster, bView);
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoParticelleView(bool bView, bool bRegen)
        {
            // Overload that toggles only the particle layer; unlike the one-argument preset, it
            // takes no document lock of its own.
            Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoParticelle, bView);
            if (bRegen) Program.PromptMng.Regen();
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoPuntiView(bool bView, bool bRegen)
        {
            // Like the particle overload above, this takes no document lock.
            Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoPunti, bView);
            if (bRegen) Program.PromptMng.Regen();
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoLineeView(bool bView, bool bRegen)
        {
            // From here each single-layer method again locks the document before changing
            // visibility.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoLinee, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoFabbricatiView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoFabbricati, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoTestiView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoTesti, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoLabelView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoLabel, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersEstrattoRasterView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATAutoallestitoRaster, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //------------------------------------------------------------------------------------
        public static void LayersPropostaView(bool bView, bool bRegen)
        {
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Outlines and vertex labels of the proposal switch together.
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATProposta, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCATPropostaPunti, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        //--------------------------------------------------------
        public static void LayersRilievoView(bool bView, bool bRegen)
        {
            // Toggles the survey layers as a block; LayerPoligonali and LayerCommenti are left as
            // they are.
            using (Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerStazioni, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCerchiStazioni, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerTestiStazioni, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPunti, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerCerchiPunti, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerTestiPunti, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPianoQuotato, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerRILReteRilievo, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPoligoni, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerPoligoniTratt, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerRILFiduciali, bView);
                Program.LayerMng.SetVisible(Properties.Settings.Default.LayerRILTriangoliPF, bView);
                if (bRegen) Program.PromptMng.Regen();
            }
        }
        #endregion
        //--------------------------------------------------------
        public static void DrawStazione(string csName, string csComm, double dX, double dY, double dZ)
        {
            // Draws a station as a point, a circle of RadiusCerchiStazioni and a name label offset
            // up and right by one radius; with X=100, Y=200 and radius 0.5 the label goes at
            // (100.5, 200.5).
            long lIdPnt, lIdCerchio, lIdTesto, lIdTestoQ;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Point, circle and texts are all placed at the given Z.
                Program.PromptMng.AddPoint(dX, dY, dZ, Properties.Settings.Default.LayerStazioni, out lIdPnt);
                Program.PromptMng.AddCircle(dX, dY, dZ, Program.RadiusCerchiStazioni, Properties.Settings.Default.LayerCerchiStazioni, out lIdCerchio);
                Program.PromptMng.AddText(csName, dX + Program.RadiusCerchiStazioni, dY + Program.RadiusCerchiStazioni, dZ, Program.HeightTestiStazioni, Properties.Settings.Default.LayerTestiStazioni, out lIdTesto);
                // When elevation processing is on, Z is written with three decimals one radius
                // below the label; Z=12.3456 becomes "12.346" at (100.5, 199.5) in the example
                // above.
                if (Properties.Settings.Default.IsElabPianoQ)
                {
                    Program.PromptMng.AddText(dZ.ToString("f3"), dX + Program.RadiusCerchiStazioni, dY - Program.RadiusCerchiStazioni, dZ, Program.HeightTestiQuote, Properties.Settings.Default.LayerPianoQuotato, out lIdTestoQ);
                    // The elevation text carries the name as AN_POINT_NAME, which is how MovePoint
                    // and MoveStation find it on LayerPianoQuotato.
                    Program.Database.SetXData(lIdTestoQ, AnCommon.AppXDataName, "AN_POINT_NAME", csName);
                }
                // Names the point, circle and label together; the Move methods later match these
                // entities by their AN_POINT_NAME value so they can be repositioned as a group.
                Program.Database.SetPointName(lIdPnt, lIdCerchio, lIdTesto, csName);
            }
        }
        //--------------------------------------------------------
        public static void DrawPoint(string csName, string csComm, double dX, double dY, double dZ)
        {
            // Draws a survey point like DrawStazione but with RadiusCerchiPunti and
            // HeightTestiPunti, and adds a comment text below.
            long lIdPnt, lIdCerchio, lIdTesto, lIdTestoQ, lIdTestoC;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                Program.PromptMng.AddPoint(dX, dY, dZ, Properties.Settings.Default.LayerPunti, out lIdPnt);
                Program.PromptMng.AddCircle(dX, dY, dZ, Program.RadiusCerchiPunti, Properties.Settings.Default.LayerCerchiPunti, out lIdCerchio);
                Program.PromptMng.AddText(csName, dX + Program.RadiusCerchiPunti, dY + Program.RadiusCerchiPunti, dZ, Program.HeightTestiPunti, Properties.Settings.Default.LayerTestiPunti, out lIdTesto);
                if (Properties.Settings.Default.IsElabPianoQ)
                {
                    Program.PromptMng.AddText(dZ.ToString("f3"), dX + Program.RadiusCerchiPunti, dY - Program.RadiusCerchiPunti, dZ, Program.HeightTestiQuote, Properties.Settings.Default.LayerPianoQuotato, out lIdTestoQ);
                    // Tagged so MovePoint can find this elevation text by name on
                    // LayerPianoQuotato.
                    Program.Database.SetXData(lIdTestoQ, AnCommon.AppXDataName, "AN_POINT_NAME", csName);
                }
                // The comment sits two radii below the centre, under the elevation text, on
                // LayerCommenti; it gets no AN_POINT_NAME, and MovePoint does not reposition it.
                Program.PromptMng.AddText(csComm, dX + Program.RadiusCerchiPunti, dY - Program.RadiusCerchiPunti * 2, dZ, Program.HeightTestiQuote, Properties.Settings.Default.LayerCommenti, out lIdTestoC);
                // Points get the same naming call as stations, so MovePoint finds them on
                // LayerPunti.
                Program.Database.SetPointName(lIdPnt, lIdCerchio, lIdTesto, csName);
            }
        }
        //--------------------------------------------------------
        public static void MovePoint(string csName, double dX, double dY, double dZ, bool bMoveCircle, bool bIsStation)
        {
            // Moves an already drawn point or station by name: first the point, then its label,
            // its elevation text and, when bMoveCircle is set, its circle. Layers default to the
            // point layers and are swapped for the station layers when bIsStation is true; no
            // document lock is taken here.
            string csLayerPnt = Properties.Settings.Default.LayerPunti;
            string csLayerTxt = Properties.Settings.Default.LayerTestiPunti;
            string csLayerCirc = Properties.Settings.Default.LayerCerchiPunti;
            // The radius must match the one used when drawing, so the label and elevation text
            // land at the offsets DrawStazione and DrawPoint used.
            var dRadius = bIsStation ? Program.RadiusCerchiStazioni : Program.RadiusCerchiPunti;

            if (bIsStation)
            {
                csLayerPnt = Properties.Settings.Default.LayerStazioni;
                csLayerTxt = Properties.Settings.Default.LayerTestiStazioni;
                csLayerCirc = Properties.Settings.Default.LayerCerchiStazioni;
            }

            bool bPntFound = false;
            // Fills alIds with the entities on the point layer, each of which is then checked for
            // an AN_POINT_NAME value equal to csName.
            List<long> alIds; Program.LayerMng.GetEntitiesArrayFromLayer(csLayerPnt, "", out alIds);
            foreach (var lId in alIds)
            {
                string csValue;
                // Entities for which GetXData returns false are skipped; the == comparison is
                // ordinal, so case must match exactly.
                if (Program.Database.GetXData(lId, AnCommon.AppXDataName, "AN_POINT_NAME", out csValue))
                    if (csName == csValue)
                    {
                        Program.PromptMng.SetPointPosition(lId, dX, dY, dZ); bPntFound = true;
                        // Stops at the first match, so when two entities share a name only the
                        // first one returned is moved.
                        break;
                    }
            }
            // If no point with that name exists the method returns without touching labels,
            // elevation texts or circles.
            if (!bPntFound) return;

            // alIds is refilled with the label layer's entities, replacing the previous list.
            Program.LayerMng.GetEntitiesArrayFromLayer(csLayerTxt, "", out alIds);
            foreach (var lId in alIds)
            {
                string csValue;
                if (Program.Database.GetXData(lId, AnCommon.AppXDataName, "AN_POINT_NAME", out csValue))
                    if (csName == csValue)
                    {
                        // The label goes back up and right by one radius; moving to (10, 20) with
                        // radius 0.5 puts it at (10.5, 20.5).
                        Program.PromptMng.SetTextPosition(lId, dX + dRadius, dY + dRadius, dZ);
                        break;
                    }
            }

            // LayerPianoQuotato holds the elevation texts of both stations and points, so this
            // search matches by name across both kinds.
            Program.LayerMng.GetEntitiesArrayFromLayer(Properties.Settings.Default.LayerPianoQuotato, "", out alIds);
            foreach (var lId in alIds)
            {
                string csValue;
                if (Program.Database.GetXData(lId, AnCommon.AppXDataName, "AN_POINT_NAME", out csValue))
                    if (csName == csValue)
                    {
                        // The elevation text goes one radius right and below, mirroring the offset
                        // used when drawing.
                        Program.PromptMng.SetTextPosition(lId, dX + dRadius, dY - dRadius, dZ);
                        break;
                    }
            }

            // When bMoveCircle is false the circle stays where it was drawn, so the point can end
            // up away from its circle.
            if (bMoveCircle)
            {
                Program.LayerMng.GetEntitiesArrayFromLayer(csLayerCirc, "", out alIds);
                foreach (var lId in alIds)
                {
                    string csValue;
                    if (Program.Database.GetXData(lId, AnCommon.AppXDataName, "AN_POINT_NAME", out csValue))
                        if (csName == csValue)
                        {
                            // The circle is recentred on the new coordinates without offset, since
                            // circles are drawn centred on the point.
                            Program.PromptMng.SetCirclePosition(lId, dX, dY, dZ);
                            break;
                        }
                }
            }
        }
        //--------------------------------------------------------
        public static void MoveStation(string csName, double dX, double dY, double dZ, bool bMoveCircle)
        {
            // Same search-and-move sequence as MovePoint with bIsStation true, fixed to the
            // station layers and RadiusCerchiStazioni; it also takes no document lock.
            bool bPntFound = false;
            // Scans LayerStazioni only, so a survey point with the same name is never moved by
            // this method.
            List<long> alIds; Program.LayerMng.GetEntitiesArrayFromLayer(Properties.Settings.Default.LayerStazioni, "", out alIds);
            foreach (var lId in alIds)
            {
                string csValue;
                if (Program.Database.GetXData(lId, AnCommon.AppXDataName, "AN_POINT_NAME", out csValue))
                    if (csName == csValue)
                    {
                        Program.PromptMng.SetPointPosition(lId, dX, dY, dZ); bPntFound = true;
                        break;
                    }
            }
            // Without a matching station point nothing else is moved.
            if (!bPntFound) return;

            Program.LayerMng.GetEntitiesArrayFromLayer(Properties.Settings.Default.LayerTestiStazioni, "", out alIds);
            foreach (var lId in alIds)
            {
                string csValue;
                if (Program.Database.GetXData(lId, AnCommon.AppXDataName, "AN_POINT_NAME", out csValue))
                    if (csName == csValue)
                    {
                        Program.PromptMng.SetTextPosition(lId, dX + Program.RadiusCerchiStazioni, dY + Program.RadiusCerchiStazioni, dZ);
                        break;
                    }
            }

            Program.LayerMng.GetEntitiesArrayFromLayer(Properties.Settings.Default.LayerPianoQuotato, "", out alIds);
            foreach (var lId in alIds)
            {
                string csValue;
                if (Program.Database.GetXData(lId, AnCommon.AppXDataName, "AN_POINT_NAME", out csValue))
                    if (csName == csValue)
                    {
                        // The elevation text offset uses the station radius, as in DrawStazione.
                        Program.PromptMng.SetTextPosition(lId, dX + Program.RadiusCerchiStazioni, dY - Program.RadiusCerchiStazioni, dZ);
                        break;
                    }
            }

            if (bMoveCircle)
            {
                Program.LayerMng.GetEntitiesArrayFromLayer(Properties.Settings.Default.LayerCerchiStazioni, "", out alIds);
                foreach (var lId in alIds)
                {
                    string csValue;
                    if (Program.Database.GetXData(lId, AnCommon.AppXDataName, "AN_POINT_NAME", out csValue))
                        if (csName == csValue)
                        {
                            Program.PromptMng.SetCirclePosition(lId, dX, dY, dZ);
                            break;
                        }
                }
            }
        }
        //--------------------------------------------------------
        public static void DrawFiduciale(string csName, string csComm, double dX, double dY, double dZ)
        {
            // Draws a fiducial point with point, circle and label, using RadiusCerchiPF and
            // HeightTestiPF; no elevation or comment text is added.
            long lIdPnt, lIdCerchio, lIdTesto;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                // All three entities share LayerRILFiduciali, so LayersLibrettoFiducialiView and
                // the clear methods treat them as one unit.
                Program.PromptMng.AddPoint(dX, dY, dZ, Properties.Settings.Default.LayerRILFiduciali, out lIdPnt);
                Program.PromptMng.AddCircle(dX, dY, dZ, Program.RadiusCerchiPF, Properties.Settings.Default.LayerRILFiduciali, out lIdCerchio);
                Program.PromptMng.AddText(csName, dX + Program.RadiusCerchiPF, dY + Program.RadiusCerchiPF, dZ, Program.HeightTestiPF, Properties.Settings.Default.LayerRILFiduciali, out lIdTesto);
                Program.Database.SetPointName(lIdPnt, lIdCerchio, lIdTesto, csName);
            }
        }
        //--------------------------------------------------------
        public static void DrawTriangoliFiduciali(List<AnJobs.AnPoint3d> cTriangles)
        {
            // Expects a flat list in which each three consecutive points form one triangle, so its
            // count should be a multiple of three.
            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                string layerName = Properties.Settings.Default.LayerRILTriangoliPF;
                // The count is read once before the loop.
                int nTriangleArrayCnt = cTriangles.Count;

                // The step i += 2, i++ advances by three: with six points the loop reads indices 0
                // to 2, then 3 to 5, and stops at 6.
                for (int i = 0; i < nTriangleArrayCnt; i += 2, i++)
                {
                    var cVertex1 = cTriangles[i];
                    var cVertex2 = cTriangles[i + 1];
                    var cVertex3 = cTriangles[i + 2];

                    double[] p1 = { cVertex1.X, cVertex1.Y, cVertex1.Z };
                    double[] p2 = { cVertex2.X, cVertex2.Y, cVertex2.Z };
                    double[] p3 = { cVertex3.X, cVertex3.Y, cVertex3.Z };
                    long lId;

                    // Each triangle becomes one three-vertex face on LayerRILTriangoliPF, its
                    // vertices passed as plain X, Y, Z arrays.
                    Program.PromptMng.AddFace(p1, p2, p3, layerName, out lId);
                }
            }
        }
        /// <summary>
        /// Disegna una particella o potzione in esame caricata come estratto
        /// Per questa polilinea ed il suo hatch viene settata la proprietà "AN_ESTRATTO_NAME"
        /// Se il CSV ha il campo POLY=true per questo poligono viene impostato attraverso il set della proprietà "AN_ESTRATTO_TYPE" a "1"
        /// altrimenti il parametro diventa "0"
        /// </summary>
        public static void DrawEstrattoArea(List<AnGlobalPoint> cPointsArea, string csName, double cPntBarX, double cPntBarY, int nPolyType)
        {
            // nPolyType 1 routes the outline to the lines layer; any other value, 0 included,
            // keeps the particles layer.
            long lId, lIdT, lIdH;
            double dArea;
            string csDestLayer = Properties.Settings.Default.LayerCATAutoallestitoParticelle;
            if (nPolyType == 1) csDestLayer = Properties.Settings.Default.LayerCATAutoallestitoLinee;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                var c3dPoints = AnUtility.GetPoints3dList(cPointsArea);
                Program.PromptMng.AddPolyline(c3dPoints, csDestLayer, false, out dArea, out lId);
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_ESTRATTO_NAME", csName);
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_ESTRATTO_TYPE", nPolyType.ToString());
                // The tooltip text is "Particella Estratto " followed by the name, e.g.
                // "Particella Estratto 125".
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_TOOLTIP", "Particella Estratto " + csName);
                // The hatch is built from the polyline id just created, SOLID with color index 51,
                // on the same layer, and carries the same tooltip XData as the outline.
                Program.PromptMng.AddHatch(lId, csDestLayer, 0.1, "SOLID", 51, true, out lIdH);
                Program.Database.SetXData(lIdH, AnCommon.AppXDataName, "AN_TOOLTIP", "Particella Estratto " + csName);

                // Identificativo particella
                if (!String.IsNullOrEmpty(csName))
                {
                    string csLayerTesto = Properties.Settings.Default.LayerCATAutoallestitoTesti;
                    // The label height comes straight from HeightTestiEstratto, twice the height
                    // used for building labels.
                    double dHeightTesto = Properties.Settings.Default.HeightTestiEstratto;
                    // The label goes at the barycentre coordinates given by the caller, at
                    // elevation 0, and is tagged with AN_ESTRATTO_NAME like the outline.
                    Program.PromptMng.AddText(csName, cPntBarX, cPntBarY, 0, dHeightTesto, csLayerTesto, out lIdT);
                    Program.Database.SetXData(lIdT, AnCommon.AppXDataName, "AN_ESTRATTO_NAME", csName);
                }

                // Punti estremi
                string csLayerPT = Properties.Settings.Default.LayerCATAutoallestitoPunti;
                double dHeightPT = Properties.Settings.Default.HeightTestiPunti;
                // Each named vertex gets a label and a point on LayerCATAutoallestitoPunti;
                // unnamed vertices appear only as part of the outline.
                foreach (var cVert in cPointsArea)
                {
                    if (!String.IsNullOrEmpty(cVert.Nome))
                    {
                        // Vertex label and point share the vertex position, placed at elevation 0.
                        Program.PromptMng.AddText(cVert.Nome, cVert.Position.X, cVert.Position.Y, 0, dHeightPT, csLayerPT, out lIdT);
                        Program.PromptMng.AddPoint(cVert.Position.X, cVert.Position.Y, 0, csLayerPT, out lIdT);
                    }
                }
            }
        }
        /// <summary>
        /// Disegna un fabbricato o potzione in esame caricata come estratto
        /// </summary>
        public static void DrawEstrattoFabbricato(List<AnGlobalPoint> cPointsArea, string csName, double cPntBarX, double cPntBarY, bool bIsAnnesso)
        {
            // Draws an extract building as an outline plus hatch on the buildings layer, hatched
            // in FabbrColorIndex; unlike DrawEstrattoArea it attaches no XData to any entity.
            long lId, lIdT, lIdH;
            double dArea;
            string csDestLayer = Properties.Settings.Default.LayerCATAutoallestitoFabbricati;
            short nDestColor = Properties.Settings.Default.FabbrColorIndex;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                var c3dPoints = AnUtility.GetPoints3dList(cPointsArea);
                // The outline is added with its flag set to true, where DrawEstrattoArea passes
                // false.
                Program.PromptMng.AddPolyline(c3dPoints, csDestLayer, true, out dArea, out lId);

                string csTipo = "SOLID";
                // Annexes get the ANSI31 hatch pattern instead of SOLID.
                if (bIsAnnesso) csTipo = "ANSI31";
                Program.PromptMng.AddHatch(lId, csDestLayer, 0.1, csTipo, nDestColor, true, out lIdH);

                // Identificativo fabbricato
                double dHeightTesto = Properties.Settings.Default.HeightTestiEstratto / 2;
                // Building texts are half the extract text height, so 2.0 gives 1.0; annexes get
                // no name label and are marked only by the "~" text below.
                if (!String.IsNullOrEmpty(csName) && !bIsAnnesso)
                {
                    string csLayerTesto = Properties.Settings.Default.LayerCATAutoallestitoTesti;
                    Program.PromptMng.AddText(csName, cPntBarX, cPntBarY, 0, dHeightTesto, csLayerTesto, out lIdT);
                }
                if (bIsAnnesso)
                {
                    // Simbolo annesso
                    var cPosMed = AnUtility.GetLineMiddlePoint(cPointsArea[0].Position, cPointsArea[1].Position);
                    // The marker sits at the midpoint of the first edge, from vertex 0 to vertex
                    // 1, so an annex needs at least two vertices; its color is then set to index
                    // 7.
                    Program.PromptMng.AddText("~", cPosMed.X, cPosMed.Y, 0, dHeightTesto, csDestLayer, out lIdT);
                    Program.PromptMng.SetEntityColor(lIdT, 7);
                }

                // Punti estremi
                string csLayerPT = Properties.Settings.Default.LayerCATAutoallestitoPunti;
                double dHeightPT = Properties.Settings.Default.HeightTestiPunti;
                // Vertex names and points follow the same rule as in DrawEstrattoArea.
                foreach (var cVert in cPointsArea)
                {
                    if (!String.IsNullOrEmpty(cVert.Nome))
                    {
                        Program.PromptMng.AddText(cVert.Nome, cVert.Position.X, cVert.Position.Y, 0, dHeightPT, csLayerPT, out lIdT);
                        Program.PromptMng.AddPoint(cVert.Position.X, cVert.Position.Y, 0, csLayerPT, out lIdT);
                    }
                }
            }
        }
        /// <summary>
        /// Disegna una particella o potzione in esame caricata come estratto per proposta
        /// </summary>
        public static void DrawPropostaArea(List<AnGlobalPoint> cPointsArea, string csName, double cPntBarX, double cPntBarY)
        {
            // Draws a proposal particle as an outline with no hatch, tagged with AN_PROPOSTA_NAME,
            // the type PARTICELLA and a tooltip.
            long lId, lIdT;
            double dArea;
            // Outline and name label go on LayerCATProposta, vertex labels on
            // LayerCATPropostaPunti.
            string csDestLayer = Properties.Settings.Default.LayerCATProposta;
            string csLayerPT = Properties.Settings.Default.LayerCATPropostaPunti;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                var c3dPoints = AnUtility.GetPoints3dList(cPointsArea);
                Program.PromptMng.AddPolyline(c3dPoints, csDestLayer, false, out dArea, out lId);
                // The type PARTICELLA separates these outlines from proposal buildings, which are
                // tagged FABBRICATO or FABBRICATO_ANNESSO.
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_PROPOSTA_NAME", csName);
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_PROPOSTA_TYPE", "PARTICELLA");
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_TOOLTIP", "Proposta Particella " + csName);

                // Identificativo particella
                if (!String.IsNullOrEmpty(csName))
                {
                    double dHeightTesto = Properties.Settings.Default.HeightTestiEstratto;
                    // The name label goes on the proposal layer itself rather than on a separate
                    // text layer, tagged like the outline.
                    Program.PromptMng.AddText(csName, cPntBarX, cPntBarY, 0, dHeightTesto, csDestLayer, out lIdT);
                    Program.Database.SetXData(lIdT, AnCommon.AppXDataName, "AN_PROPOSTA_NAME", csName);
                }

                // Punti estremi
                double dHeightPT = Properties.Settings.Default.HeightTestiPunti;
                // Named vertices get only a label, with no point entity.
                foreach (var cVert in cPointsArea)
                {
                    if (!String.IsNullOrEmpty(cVert.Nome))
                    {
                        Program.PromptMng.AddText(cVert.Nome, cVert.Position.X, cVert.Position.Y, 0, dHeightPT, csLayerPT, out lIdT);
                    }
                }
            }
        }
        /// <summary>
        /// Disegna un fabbricato o potzione in esame caricata come estratto per proposta
        /// </summary>
        public static void DrawPropostaFabbr(List<AnGlobalPoint> cPointsArea, string csName, double cPntBarX, double cPntBarY, bool bIsAnnesso)
        {
            // Draws a proposal building: outline, hatch, XData, name label or annex marker, and
            // vertex labels.
            long lId, lIdT, lIdH;
            double dArea;

            using (var oLock = Program.PromptMng.ActiveDocument.LockDocument())
            {
                // Returning inside the using block still releases the lock; with fewer than two
                // vertices there would be no first edge for the annex marker.
                if (cPointsArea.Count < 2) return;

                short nDestColor = Properties.Settings.Default.FabbrColorIndex;
                string csDestLayer = Properties.Settings.Default.LayerCATProposta;
                // Same layer split as DrawPropostaArea: geometry and name label on
                // LayerCATProposta, vertex labels on LayerCATPropostaPunti.
                string csLayerPT = Properties.Settings.Default.LayerCATPropostaPunti;

                var c3dPoints = AnUtility.GetPoints3dList(cPointsArea);
                // Uses the longer AddPolyline overload with the extra arguments true, false and
                // 46, the same ones repeated below for the redraw.
                Program.PromptMng.AddPolyline(c3dPoints, csDestLayer, true, false, 46, out dArea, out lId);

                // Provvisorio per momento selezione chiede se ErrorDuplicateHandles
                string csTipo = "SOLID";
                if (bIsAnnesso) csTipo = "ANSI31";
                // The hatch is built from this first outline with its last flag false, unlike the
                // true used in the extract methods; it gets only the tooltip XData.
                Program.PromptMng.AddHatch(lId, csDestLayer, 0.1, csTipo, nDestColor, false, out lIdH);
                Program.Database.SetXData(lIdH, AnCommon.AppXDataName, "AN_TOOLTIP", "Proposta Fabbricato " + csName);

                // The first outline is deleted and an identical one drawn in its place; lId now
                // holds the new entity, so all outline XData must be written after this step.
                Program.PromptMng.DeleteEntity(lId);
                Program.PromptMng.AddPolyline(c3dPoints, csDestLayer, true, false, 46, out dArea, out lId);

                // These three tags go on the redrawn outline, not on the deleted one the hatch was
                // built from.
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_PROPOSTA_NAME", csName);
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_PROPOSTA_TYPE", "FABBRICATO");
                // The tooltip reads "Proposta Fabbricato " plus the name, matching the hatch
                // tooltip.
                Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_TOOLTIP", "Proposta Fabbricato " + csName);

                // Identificativo fabbricato
                double dHeightTesto = Properties.Settings.Default.HeightTestiEstratto / 2;
                if (!String.IsNullOrEmpty(csName) && !bIsAnnesso)
                {
                    // The label goes at the caller's barycentre, set to color index 7 and tagged
                    // with AN_PROPOSTA_NAME like the outline.
                    Program.PromptMng.AddText(csName, cPntBarX, cPntBarY, 0, dHeightTesto, csDestLayer, out lIdT);
                    Program.PromptMng.SetEntityColor(lIdT, 7);
                    Program.Database.SetXData(lIdT, AnCommon.AppXDataName, "AN_PROPOSTA_NAME", csName);
                }
                if (bIsAnnesso)
                {
                    // Simbolo annesso
                    Program.Database.SetXData(lId, AnCommon.AppXDataName, "AN_PROPOSTA_TYPE", "FABBRICATO_ANNESSO");
                    // The preceding SetXData overwrites the FABBRICATO type written above, so
                    // annexes end up tagged FABBRICATO_ANNESSO.
                    var cPosMed = AnUtility.GetLineMiddlePoint(cPointsArea[0].Position, cPointsArea[1].Position);
                    // Same first-edge "~" marker as in DrawEstrattoFabbricato, but on the proposal
                    // layer.
                    Program.PromptMng.AddText("~", cPosMed.X, cPosMed.Y, 0, dHeightTesto, csDestLayer, out lIdT);
                    Program.PromptMng.SetEntityColor(lIdT, 7);
                }

                // Punti estremi
                double dHeightPT = Properties.Settings.Default.HeightTestiPunti;
                // Named vertices get only a label, as in DrawPropostaArea.
                foreach (var cVert in cPointsArea)
                {
                    if (!String.IsNullOrEmpty(cVert.Nome))
                    {
                        Program.PromptMng.AddText(cVert.Nome, cVert.Position.X, cVert.Position.Y, 0, dHeightPT, csLayerPT, out lIdT);
                    }
                }
            }
        }
    }
}
