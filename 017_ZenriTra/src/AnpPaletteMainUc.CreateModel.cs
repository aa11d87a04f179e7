using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        /// <summary>
        /// Nuovo modello dai dialoghi (pulsante "nuovo modello"): dialog modello con il nome passato
        /// o, se vuoto, il primo nome libero; in csModelName torna il nome del modello creato.
        /// </summary>
        public bool CreateModel(ref string csModelName)
        {
            if (String.IsNullOrEmpty(csModelName))
            {
                List<AnpModel> cModels;
                Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
                int nCnt = cModels.Count;
                string csName;
                do
                {
                    ++nCnt;
                    csName = AnpCustomResource.lblModel + nCnt.ToString();
                } while (cModels.Exists(m => m.Name == csName));

                csModelName = csName;
            }

            AnpModelDlg mdlDlg = new AnpModelDlg(new AnpModel(csModelName), true);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(mdlDlg) != DialogResult.OK)
                return false;

            csModelName = mdlDlg.m_csModelName;
            InitializeModelsNode();
            return true;
        }
    }
}
