/*
 * Gathers a list of AnpPoint objects with a name, ObjectIds and display settings: text height,
 * scale, color and which labels to draw. It also keeps the Roto values and the two Roto point
 * lists. An instance is built either from a SterroRiporto value and a ready point list, or from an
 * ObjectId and a name. GetPointById finds a member point by its ObjectId.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per contenere le informazioni relative al gruppo di punti
    /// </summary>
    public class AnpGroupPoints
    {
        #region VARIABILI
        private string m_csName;
        private ObjectId m_cObjectId;
        private ObjectId m_cGroupId;
        private int m_nSterroRiporto;
        private bool m_bDrawBlockPoint;
        /// <summary>
        /// The initializer gives the second constructor an empty list, so Points is not null unless
        /// a caller assigns null.
        /// </summary>
        private List<AnpPoint> m_cPoints= new List<AnpPoint>();
        private AnpPoint m_cPointRef;
        /// <summary>
        /// Text height, text scale and color index all start at 1 when no value is assigned.
        /// </summary>
        private double m_dHeightText = 1;
        private double m_dScaleText = 1;
        private short m_nColorIndex = 1;

        // parametri di disegno labels
        private bool m_bDrawQuote;
        private bool m_bDrawNomi;
        private bool m_bDrawCommenti;
        private bool m_bDrawCoord;

        // variabili per sterro configurazione del riporto
        private double m_dRotoAngolo;
        private double m_dRotoScartoMedio;
        private double m_dRotoScala;
        private double m_dRotoDislivelloMedio;
        private string m_csRotoPointsTo;
        private string m_csRotoPointsFrom;

        /// <summary>
        /// Both Roto lists start empty, so they can be filled without a null check.
        /// </summary>
        private List<AnpPoint> m_cRotoPointsFrom= new List<AnpPoint>();
        private List<AnpPoint> m_cRotoPointsTo = new List<AnpPoint>();

        /// <summary>
        /// Starts as an empty string so it is never null before a value is assigned.
        /// </summary>
        private string m_csGruppoCodici = "";
        #endregion

        #region PROPRIETA'
        public string Name { get => m_csName; set => m_csName = value; }
        public ObjectId ObjectId { get => m_cObjectId; set => m_cObjectId = value; }
        public ObjectId GroupId { get => m_cGroupId; set => m_cGroupId = value; }
        public int SterroRiporto { get => m_nSterroRiporto; set => m_nSterroRiporto = value; }
        public bool DrawBlockPoint { get => m_bDrawBlockPoint; set => m_bDrawBlockPoint = value; }
        public List<AnpPoint> Points { get => m_cPoints; set => m_cPoints = value; }

        public AnpPoint PointRef { get => m_cPointRef; set => m_cPointRef = value; }
        public double HeightText { get => m_dHeightText; set => m_dHeightText = value; }
        public double ScaleText { get => m_dScaleText; set => m_dScaleText = value; }
        public short ColorIndex { get => m_nColorIndex; set => m_nColorIndex = value; }

        public bool DrawQuote { get => m_bDrawQuote; set => m_bDrawQuote = value; }
        public bool DrawNomi { get => m_bDrawNomi; set => m_bDrawNomi = value; }
        public bool DrawCommenti { get => m_bDrawCommenti; set => m_bDrawCommenti = value; }
        public bool DrawCoord { get => m_bDrawCoord; set => m_bDrawCoord = value; }

        public double RotoAngolo { get => m_dRotoAngolo; set => m_dRotoAngolo = value; }
        public double RotoScartoMedio { get => m_dRotoScartoMedio; set => m_dRotoScartoMedio = value; }
        public double RotoScala { get => m_dRotoScala; set => m_dRotoScala = value; }
        public double RotoDislivelloMedio { get => m_dRotoDislivelloMedio; set => m_dRotoDislivelloMedio = value; }
        public string CsRotoPointsTo { get => m_csRotoPointsTo; set => m_csRotoPointsTo = value; }
        public string CsRotoPointsFrom { get => m_csRotoPointsFrom; set => m_csRotoPointsFrom = value; }
        public List<AnpPoint> RotoPointsFrom { get => m_cRotoPointsFrom; set => m_cRotoPointsFrom = value; }
        public List<AnpPoint> RotoPointsTo { get => m_cRotoPointsTo; set => m_cRotoPointsTo = value; }
        /// <summary>
        /// Questa variabile viene utilizzata nello sterro a codici per listare i codici visualizzati nella tabella di sterro
        /// </summary>
        public string GruppoCodici { get => m_csGruppoCodici; set => m_csGruppoCodici = value; }

        #endregion

        public AnpGroupPoints(int nSterroRiporto, List<AnpPoint> cPoints)
        {
            // The caller's list object itself is stored, not a copy, so adding to or removing from
            // it afterwards also changes this group.
            m_cPoints = cPoints;
            m_nSterroRiporto = nSterroRiporto;
        }
        /// <summary>
        /// Metodo charge per riempire i dati nel gruppo punti
        /// </summary>
        /// <param name="cId"></param>
        /// <param name="csName"></param>
        public AnpGroupPoints(ObjectId cId, string csName)
        {
            // Points keeps the empty list from its initializer, and SterroRiporto stays 0.
            m_cObjectId = cId;
            m_csName = csName;
        }
        /// <summary>
        /// Effettua la ricerca della classe punto partendo da un ObjectId della polilinea
        /// </summary>
        /// <param name="cPointId"></param>
        /// <param name="cPoint"></param>
        /// <returns></returns>
        public bool GetPointById(ObjectId cPointId, out AnpPoint cPoint)
        {
            // The out value gets a fresh AnpPoint before any check, so a caller receives a blank
            // point rather than null when the result is false.
            cPoint = new AnpPoint();
            if (Points.Count == 0) return false;

            // The query is deferred, so Count() and First() each run the filter over Points again.
            var Group = Points.Where(p => p.ObjectId == cPointId);
            if (Group == null || Group.Count() == 0)
            {
                return false;
            }
            else
            {
                // When several points share the ObjectId, the first one in list order is returned.
                cPoint = Group.First();
            }

            return true;
        }
    }
}
