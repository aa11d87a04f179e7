using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

using ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        #region Creazione oggetti (comandi e menu)

        /// <summary>
        /// Nuovo modello: dialog modello con il primo nome libero; aggiorna il nodo dei modelli.
        /// </summary>
        public bool CreateModel()
        {
            if (AnpModelMng.CreateModel() == false)
                return false;

            InitializeModelsNode();
            return true;
        }

        /// <summary>
        /// Nuova superficie: serve almeno un modello (proposto se manca), poi la dialog superficie.
        /// </summary>
        public void CreateSurface()
        {
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            if (cModels.Count == 0)
            {
                if (MessageBox.Show(AnpCustomResource.msgNoModelCreate, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;
                if (!CreateModel())
                    return;
            }

            AnpSurface cSurface = new AnpSurface { Name = AnpSurface.CreateName() };
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceDlg(ref cSurface, true)) == DialogResult.Cancel)
                return;

            InitializeControl();
        }

        /// <summary>
        /// Nuova superficie a gradoni, con il primo nome libero.
        /// </summary>
        public void CreateSurfGradoni()
        {
            List<AnpSurfaceGradoni> cGradoni;
            Program.AnpDocument.Database.LoadSuperficiGradoniFromDb(out cGradoni);

            int i = cGradoni.Count;
            do
            {
                i++;
            }
            while (cGradoni.Exists(g => g.Name == AnpCustomResource.lblGradoni + i.ToString()));

            AnpSurfaceGradoni cSurface = new AnpSurfaceGradoni { Name = AnpCustomResource.lblGradoni + i.ToString() };
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpSurfGradoniDlg(cSurface, false)) == DialogResult.Cancel)
                return;

            InitializeControl();
        }

        /// <summary>
        /// Nuovo profilo: serve almeno un modello (proposto se manca), poi la dialog profilo con il primo nome libero.
        /// </summary>
        public void CreateProfile()
        {
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            if (cModels.Count == 0)
            {
                if (MessageBox.Show(AnpCustomResource.msgNoModelCreate, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;
                if (!CreateModel())
                    return;
            }

            List<AnpProfile> cProfiles;
            Program.AnpDocument.Database.LoadProfilesFromDb(out cProfiles);
            int nNum = cProfiles.Count;
            do
            {
                nNum++;
            }
            while (ExistProfile(AnpCustomResource.lblProfile + nNum.ToString(), cProfiles));

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpProfileDlg(new AnpProfile(AnpCustomResource.lblProfile + nNum.ToString())));
            InitializeControl();
        }

        /// <summary>
        /// Nuovo spianamento (sbancamento) sui modelli del disegno, con il primo nome libero.
        /// </summary>
        public void CreateSpianamento()
        {
            List<AnpModel> cModels;
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            if (cModels.Count == 0)
            {
                if (MessageBox.Show(AnpCustomResource.msgNoModelCreate, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;
                if (!CreateModel())
                    return;
                Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            }

            List<AnpSpianamento> cSpianamenti;
            Program.AnpDocument.Database.LoadSpianamentiFromDb(out cSpianamenti);
            int i = cSpianamenti.Count;
            do
            {
                i++;
            }
            while (ExistSbancamento(AnpCustomResource.lblSpianamento + i.ToString(), cSpianamenti));

            AnpSpianamento cSpianamento = new AnpSpianamento { Name = AnpCustomResource.lblSpianamento + i.ToString() };
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpianamentoDlg(cSpianamento, false, cModels)) == DialogResult.Cancel)
                return;

            InitializeControl();
        }

        /// <summary>
        /// Nuovo gruppo di punti importati da file (csType: formato proposto, es. "LAS"; null: quello della dialog).
        /// </summary>
        public void CreateGroupPoints(string csType)
        {
            List<AnpGroupPoints> cGroups;
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out cGroups);
            int nGroup = cGroups.Count;
            do
            {
                nGroup++;
            }
            while (ExistGroupPoints(AnpCustomResource.lblGroupPoints + nGroup.ToString(), cGroups));

            string csGroupName = AnpCustomResource.lblGroupPoints + nGroup.ToString();
            AnpPointsImportDlg cDlg = string.IsNullOrEmpty(csType) ? new AnpPointsImportDlg(csGroupName) : new AnpPointsImportDlg(csGroupName, csType);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cDlg) == DialogResult.Cancel)
                return;

            InitializeControl();
        }

        /// <summary>
        /// Importazione da Google Earth (comando ANPGOOGLE): la dialog di importazione, poi il tree.
        /// </summary>
        public void GoogleImportPlugin()
        {
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpGoogleEarthImpDlg());
            InitializeControl();
        }

        /// <summary>
        /// Nuova sezione tipo con il primo nome libero.
        /// </summary>
        private void CreateSezioneTipo()
        {
            List<AnpAssembly> cAssemblies;
            Program.AnpDocument.Database.LoadAssembliesFromDb(out cAssemblies);
            int i = cAssemblies.Count;
            do
            {
                i++;
            }
            while (cAssemblies.Exists(a => a.Name == AnpCustomResource.lblSezioniTipo + " " + i.ToString()));

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpAssemblyViewDlg(new AnpAssembly(AnpCustomResource.lblSezioniTipo + " " + i.ToString()))) == DialogResult.Cancel)
                return;

            InitializeControl();
        }

        /// <summary>
        /// Proprietà del volume del nodo selezionato (ricalcolo dalla stessa dialog del calcolo).
        /// </summary>
        private void ModificaVolume()
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpVolumeModel cVolume = node.Tag as AnpVolumeModel;
            if (cVolume == null)
                return;

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpPrintModelsVolDlg(cVolume)) == DialogResult.Cancel)
                return;

            InitializeControl();
        }

        /// <summary>
        /// Ridisegna il profilo sulla sua polilinea, dal modello e con la campionatura del profilo.
        /// </summary>
        private void ReDrawProfile(AnpProfile cProfile)
        {
            AnpModel cModel;
            if (AnpModelMng.GetModelByHandle(cProfile.ModelHandle, out cModel) == false)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgModelNotFound);
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            using (AnpProfileMng cMng = new AnpProfileMng())
            {
                if (!cMng.DrawProfileByStretchPolyline(cModel, cProfile, cProfile.Campionatura))
                    AnpPromptMng.EditorWriteMessage(cMng.LastError);
            }
            this.Cursor = Cursors.Arrow;

            InitializeProfilesNode(cProfile.Handle);
        }

        /// <summary>
        /// Importa il file del rilievo mobile (.anls) come nuovo gruppo di punti.
        /// </summary>
        private void ImportAnalistMobile(string csAnlsFile)
        {
            List<AnpGroupPoints> cGroups;
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out cGroups);
            int nGroup = cGroups.Count;
            do
            {
                nGroup++;
            }
            while (ExistGroupPoints(AnpCustomResource.lblGroupPoints + nGroup.ToString(), cGroups));

            AnpPointsImportDlg cDlg = new AnpPointsImportDlg(AnpCustomResource.lblGroupPoints + nGroup.ToString(), new List<string> { csAnlsFile }, ObjectId.Null);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cDlg) == DialogResult.Cancel)
                return;

            InitializeControl();
        }

        /// <summary>
        /// Sezioni del profilo con la polilinea di progetto disegnata; avvisa se non ce ne sono.
        /// </summary>
        private bool GetSectionsProj(AnpProfile cProfile, out List<AnpSection> cSectionsProj)
        {
            if (GetDrawSections(cProfile, true, false, out cSectionsProj) == false)
                return false;

            if (cSectionsProj.Count == 0)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorNoSectDraw);
                return false;
            }
            return true;
        }

        #endregion

        #region Nomi esistenti

        private bool ExistGroupPoints(string csName, List<AnpGroupPoints> cGroupsList)
        {
            return cGroupsList.Exists(g => g.Name == csName);
        }

        private bool ExistSbancamento(string csName, List<AnpSpianamento> cSpList)
        {
            return cSpList.Exists(s => s.Name == csName);
        }

        private bool ExistSuperficie(string csName, List<AnpSurface> cSurfacesList)
        {
            return cSurfacesList.Exists(s => s.Name == csName);
        }

        private bool ExistProfile(string csName, List<AnpProfile> cProfilesList)
        {
            return cProfilesList.Exists(p => p.Name == csName);
        }

        private bool ExistSezione(string csName, List<AnpSection> cSectionsList)
        {
            return cSectionsList.Exists(s => s.Name == csName);
        }

        private bool ExistTrace(string csName, List<AnpTracciato> cTracciatiList)
        {
            return cTracciatiList.Exists(t => t.Name == csName);
        }

        private bool ExistVolume(string csName, List<AnpVolumeModel> cVolumesList)
        {
            return cVolumesList.Exists(v => v.Name == csName);
        }

        #endregion
    }
}
