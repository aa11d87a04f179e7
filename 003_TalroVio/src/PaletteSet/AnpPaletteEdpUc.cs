/*
 * Wraps a computation module in a palette and answers its requests with AutoCAD work. That work
 * covers picking entities to measure length or area, reading layer names, snapshotting an entity
 * or a window into a report dialog, and forwarding block-insert and print requests to this
 * control's own events. A measurement handed to the module is tied to its entity by a
 * TakeOffReactorElem registered on the WbsManager. When that manager raises UpdateFromReactor, the
 * measure is recomputed and pushed back to the module. PrjManager must be set before a measurement
 * is taken, because the measuring handlers register reactors on it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ANTarTreeCtrl;
using AnTakeOffData;
using TalroVio.Class.AcadUtility;
using TalroVio;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace TalroVio.PaletteSet
{
    public class AnpPaletteEdpUc : UserControl
    {
        public WbsManager PrjManager;

        private System.ComponentModel.IContainer components;
        private ANCompMovModule anCompMovModule;

        public event EventHandler<MisItemEventArgs> InsertBlock;

        public event EventHandler<AcadEventArgs> Print;

        public AnpPaletteEdpUc()
        {
            InitializeComponent();
            anCompMovModule.InsertBlock += new EventHandler<MisItemEventArgs>(AnCompMovModule_InsertBlock);
            anCompMovModule.ShowObject += new EventHandler<AcadEventArgs>(AnCompMovModule_ShowObject);
            anCompMovModule.SetLayer += new EventHandler<EventArgs>(AnCompMovModule_SetLayer);
            anCompMovModule.CalcLinear += new EventHandler<EventArgs>(AnCompMovModule_CalcLinear);
            anCompMovModule.CalcArea += new EventHandler<EventArgs>(AnCompMovModule_CalcArea);
            anCompMovModule.ShowReport += new EventHandler<AcadEventArgs>(AnCompMovModule_ShowReport);
            anCompMovModule.LoadCompModule += new EventHandler<EventArgs>(AnCompMovModule_LoadCompModule);
            anCompMovModule.GetLayer += new EventHandler<AcadEventArgs>(AnCompMovModule_GetLayer);
            // Removing the handler before adding it keeps at most one subscription of
            // AnCompMovModule_Print on the module's Print event.
            anCompMovModule.Print -= new EventHandler<AcadEventArgs>(AnCompMovModule_Print);
            anCompMovModule.Print += new EventHandler<AcadEventArgs>(AnCompMovModule_Print);
        }

        private void AnCompMovModule_Print(object sender, AcadEventArgs e)
        {
            // Nothing happens when no one listens to Print. Otherwise AnpDatabase.WbsStoreNOD
            // receives the manager before the request goes out, and the manager rides along in the
            // event arguments.
            if (Print != null)
            {
                AnpDatabase.WbsStoreNOD(PrjManager);
                e.WbsManager = PrjManager;
                this.Print(sender, e);
            }
        }

        private void AnCompMovModule_GetLayer(object sender, EventArgs e)
        {
            // Replies to the module with the drawing's current layer. The request's TAG and the
            // layer are packed as "[tag][layer]", for example tag "A1" on layer "WALLS" gives
            // "[A1][WALLS]".
            string layer = AnpPromptMng.GetCurrentLayer();
            AcadEventArgs eRequest = (AcadEventArgs)e;
            AcadEventArgs eArg = new AcadEventArgs();
            string tag = eRequest.TAG;
            eArg.TAG = "[" + tag + "][" + layer + "]";
            this.anCompMovModule.UpdateLayerTecnique(eArg);
        }

        private void AnCompMovModule_SetLayer(object sender, EventArgs e)
        {
            // A non-zero result from SelectEntity ends the handler without replying. Otherwise the
            // picked entity's layer is sent back in the same "[tag][layer]" form as GetLayer.
            if (AnpPromptMng.SelectEntity(out Entity cEntityOrig, "", "Select entity:") != 0)
            {
                return;
            }
            string layer = cEntityOrig.Layer;
            AcadEventArgs eRequest = (AcadEventArgs)e;
            AcadEventArgs eArg = new AcadEventArgs();
            string tag = eRequest.TAG;
            eArg.TAG = "[" + tag + "][" + layer + "]";
            this.anCompMovModule.UpdateLayerTecnique(eArg);
        }

        private void AnCompMovModule_LoadCompModule(object sender, EventArgs e)
        {
            Program.WbsPalette.UpdateView();
        }

        private void AnCompMovModule_ShowReport(object sender, AcadEventArgs e)
        {
            // The user picks two opposite corners. Cancelling either prompt (a non-zero result)
            // ends the handler without a snapshot.
            if (AnpPromptMng.SelectPoint(out Point3d cPointStart, "\nFrom Point: ") != 0)
            {
                return;
            }
            if (AnpPromptMng.SelectCorner("\nTo Point: ", cPointStart, out Point3d cPointCorner) != 0)
            {
                return;
            }
            new AnpGraphMng();
            // The dialog is only shown when the region snapshot succeeds. The bitmap is disposed
            // once the modal dialog returns.
            if (AnpGraphMng.SnapshotRectToBitmap(cPointStart, cPointCorner, Autodesk.AutoCAD.GraphicsInterface.VisualStyleType.Brighten, out Bitmap outBitmap))
            {
                new AtkReportEntDlg(outBitmap, e.MovItem).ShowDialog();
                outBitmap.Dispose();
            }
        }

        private void AnCompMovModule_ShowObject(object sender, AcadEventArgs e)
        {
            DBObject cEntityOrig = e.EntDBObject as DBObject;
            // The entity is highlighted with a transient before the snapshot and dialog, and the
            // highlight is removed only after the modal dialog closes.
            AnpUtil.DrawTransient(cEntityOrig as Entity, createTransient: true);
            new AnpGraphMng();
            Bitmap cBitmap = AnpGraphMng.SnapshotEntToBitmap(cEntityOrig, Autodesk.AutoCAD.GraphicsInterface.VisualStyleType.Brighten);
            new AtkReportEntDlg(cBitmap, e.MovItem).ShowDialog();
            cBitmap.Dispose();
            AnpUtil.DrawTransient(cEntityOrig as Entity, createTransient: false);
        }

        private void AnCompMovModule_InsertBlock(object sender, MisItemEventArgs e)
        {
            // Raising the event only when it has subscribers avoids invoking a null delegate.
            if (this.InsertBlock != null)
            {
                this.InsertBlock(sender, e);
            }
        }

        private void PrjManager_UpdateFromReactor(object sender, AcadEventArgs e)
        {
            // Recomputes the measure of an entity whose reactor fired. For a Length or Area mode
            // it calls the matching AnpEnt method; any other mode reports 0.0 and leaves ModeCalc
            // at its default. The sender is passed on as the MisItem to update, or null when it is
            // not one.
            DBObject cEntityOrig = e.EntDBObject as DBObject;
            AcadEventArgs acadEventArgs = new AcadEventArgs();
            double dMeasure = 0.0;
            if (e.ModeCalc == EntModeCalc.Length)
            {
                acadEventArgs.ModeCalc = EntModeCalc.Length;
                dMeasure = AnpEnt.Length(cEntityOrig as Entity);
            }
            else if (e.ModeCalc == EntModeCalc.Area)
            {
                acadEventArgs.ModeCalc = EntModeCalc.Area;
                dMeasure = AnpEnt.Area(cEntityOrig as Entity);
            }
            acadEventArgs.EntDBObject = cEntityOrig;
            // When the object is not a DBObject, HandleDbObject stays null instead of throwing.
            acadEventArgs.HandleDbObject = cEntityOrig?.Handle.ToString();
            this.anCompMovModule.UpdateMeasure(dMeasure, sender as MisItem, acadEventArgs);
        }

        public void AddMov(TarVoice cVoice)
        {
            anCompMovModule.AddMov(this.PrjManager, cVoice);
        }

        private void AnCompMovModule_CalcArea(object sender, EventArgs e)
        {
            Entity cEntityOrig;
            double dArea = 0.0;
            // Prompts repeatedly until an entity of the listed types is picked. A result of 1 from
            // SelectEntity prints a message and abandons the measurement.
            do
            {
                if (AnpPromptMng.SelectEntity(out cEntityOrig, "LWPOLYLINE,POLYLINE,CIRCLE,SPLINE,ARC,HATCH", AnpCustomResource.msgSelectLinearEnt) == 1)
                {
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgTrovateZero);
                    return;
                }
            }
            while (cEntityOrig == null);
            dArea = AnpEnt.Area(cEntityOrig);
            AcadEventArgs eMeasure = new AcadEventArgs();
            eMeasure.EntDBObject = cEntityOrig;
            eMeasure.HandleDbObject = cEntityOrig.Handle.ToString();
            eMeasure.ModeCalc = EntModeCalc.Area;
            // SetMeasure hands the area to the module. A reactor linking the entity to the
            // returned item is only registered when an item comes back, so later edits to the
            // entity can refresh that item's area.
            object cMisItem = this.anCompMovModule.SetMeasure(dArea, eMeasure);
            if (cMisItem != null)
            {
                TakeOffReactorElem cTakeOffReactor = new TakeOffReactorElem
                {
                    EntDBObject = cEntityOrig,
                    EntMisItem = cMisItem,
                    ModeCalc = EntModeCalc.Area
                };
                this.PrjManager.AddReactor(cTakeOffReactor);
            }
        }

        private void AnCompMovModule_CalcLinear(object sender, EventArgs e)
        {
            Entity cEntityOrig;
            double dLength = 0.0;
            do
            {
                // Same selection loop as CalcArea, but LINE and DIMENSION entities are also
                // accepted for length.
                if (AnpPromptMng.SelectEntity(out cEntityOrig, "LWPOLYLINE,POLYLINE,LINE,CIRCLE,SPLINE,ARC,HATCH,DIMENSION", AnpCustomResource.msgSelectLinearEnt) == 1)
                {
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgTrovateZero);
                    return;
                }
            }
            while (cEntityOrig == null);
            dLength = AnpEnt.Length(cEntityOrig);
            AcadEventArgs eMeasure = new AcadEventArgs();
            eMeasure.EntDBObject = cEntityOrig;
            eMeasure.HandleDbObject = cEntityOrig.Handle.ToString();
            eMeasure.ModeCalc = EntModeCalc.Length;
            // The length reactor is added even when SetMeasure returns null.
            object cMisItem = this.anCompMovModule.SetMeasure(dLength, eMeasure);
            TakeOffReactorElem cTakeOffReactor = new TakeOffReactorElem
            {
                EntDBObject = cEntityOrig,
                EntMisItem = cMisItem,
                ModeCalc = EntModeCalc.Length
            };
            this.PrjManager.AddReactor(cTakeOffReactor);
        }

        public void SelectLast()
        {
            anCompMovModule.SelectLast();
        }

        public void SetWbs(WbsItem cWbsItem)
        {
            // The module gets the current manager before SetWbs, so the WBS item is applied
            // against that manager.
            this.anCompMovModule.PrjManager = this.PrjManager;
            this.anCompMovModule.SetWbs(cWbsItem);
        }

        /// <summary>
        /// Si utilizza questo metodo per impostare il PrjManager dall'esterno della classe.
        /// </summary>
        /// <param name="wbsManager"></param>
        public void SetWbsManager(WbsManager wbsManager)
        {
            // The manager is stored both here and in the module, and UpdateView then reloads the
            // module's data source from it.
            this.PrjManager = wbsManager;
            this.anCompMovModule.PrjManager = wbsManager;
            //Aggiorna la vista
            this.UpdateView(wbsManager);
            //Gestisce l'evento UpdateFromReactor del WbsManager per aggiornare la vista
            //quando gli oggetti cambiano
            this.PrjManager.UpdateFromReactor -= new EventHandler<AcadEventArgs>(PrjManager_UpdateFromReactor);
            // The handler is detached before being attached, so calling SetWbsManager again with
            // the same manager does not make each reactor update run twice.
            this.PrjManager.UpdateFromReactor += new EventHandler<AcadEventArgs>(PrjManager_UpdateFromReactor);
        }

        public bool ObjectModified(DBObject dBObject)
        {
            // Without a manager, a modified object is reported as not handled. Otherwise the
            // manager's ReactorUpdate decides the result.
            if (this.PrjManager == null)
            {
                return false;
            }
            return this.PrjManager.ReactorUpdate(dBObject);
        }

        public void UpdateView(WbsManager wbsManager)
        {
            this.PrjManager = wbsManager;
            // Reassigns PrjManager as well, so a view refreshed from another manager also becomes
            // the manager that later measurements use.
            this.anCompMovModule.RefreshDataSource(wbsManager);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.anCompMovModule = new ANCompMovModule();
            this.SuspendLayout();
            // 
            // anCompMovModule
            // 
            this.anCompMovModule.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.anCompMovModule.Location = new System.Drawing.Point(4, 4);
            this.anCompMovModule.Name = "anCompMovModule";
            this.anCompMovModule.PrjManager = null;
            this.anCompMovModule.Size = new Size(441, 614);
            this.anCompMovModule.TabIndex = 0;
            // 
            // AnpPaletteEdpUc
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.anCompMovModule);
            this.Name = "AnpPaletteEdpUc";
            this.Size = new Size(448, 621);
            this.ResumeLayout(false);
        }
    }
}
