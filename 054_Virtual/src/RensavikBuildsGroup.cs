using System;
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Virtual
{
    /// <summary>
    /// Gruppo di edifici: le polilinee 2D estruse sul layer LayerName, con altezza e colore comuni
    /// (XData BUILDINGSG* sul layer ObjectId). LayerRef e' il layer di riferimento delle impronte.
    /// </summary>
    public class RensavikBuildsGroup
    {
        public String Name = "";
        public String LayerName = "";
        public String LayerRef = "";
        public ObjectId ObjectId;
        /// <summary>Altezza degli edifici: 3 finche' non e' data, come nei dialog.</summary>
        public decimal Height = 3;
        public String Color = "";

        /// <summary>Gli edifici del gruppo (RensavikBuild).</summary>
        public ArrayList Buildings = new ArrayList();

        /// <summary>Aggiunge al gruppo l'edificio della polilinea, sul layer del gruppo.</summary>
        public void AddBuilding(ObjectId cPolyId)
        {
            RensavikBuild cBuild = new RensavikBuild();
            cBuild.ObjectId = cPolyId;
            cBuild.LayerName = this.LayerName;
            cBuild.Height = this.Height;
            cBuild.Color = this.Color;
            if (this.Buildings == null)
            {
                this.Buildings = new ArrayList();
            }
            this.Buildings.Add(cBuild);
        }
    }
}
