/*
 * Holds one surveyed point: name, comment, instrument readings (horizontal angle, zenith angle,
 * slope distance, prism height), the horizontal distance and height difference derived from them,
 * a colour and style code, and a 3D position exposed as Nord, Est and Quota. CalcInfoDislivello
 * turns zenith angle and slope distance into horizontal distance and height difference, and
 * CalcInfoIncl does the reverse. The constructors that take readings or distances call the
 * matching method. Angles are in gon, where 200 equals π and 100 is horizontal. Position is not
 * computed from the readings here; it is set separately.
 */
namespace Norrimex
{
    using System;

    public class AnGlobalPoint
    {
        private string m_csNome = "";
        public string Nome
        {
            get
            {
                return this.m_csNome;
            }
            set
            {
                this.m_csNome = value;
            }
        }

        private string m_csCommento = "";
        public string Commento
        {
            get
            {
                return this.m_csCommento;
            }
            set
            {
                this.m_csCommento = value;
            }
        }

        private double m_dHPrisma;
        public double HPrisma
        {
            get
            {
                return this.m_dHPrisma;
            }
            set
            {
                this.m_dHPrisma = value;
            }
        }

        private double m_dAngZenitale;
        public double AngZenitale
        {
            get
            {
                return this.m_dAngZenitale;
            }
            set
            {
                this.m_dAngZenitale = value;
            }
        }

        private double m_dAngoloOrizz;
        public double Angolo
        {
            get
            {
                return this.m_dAngoloOrizz;
            }
            set
            {
                this.m_dAngoloOrizz = value;
            }
        }

        private double m_dDistInclinata;
        public double DistInclinata
        {
            get
            {
                return this.m_dDistInclinata;
            }
            set
            {
                this.m_dDistInclinata = value;
            }
        }

        private double m_dDistanza;
        public double Distanza
        {
            get
            {
                return this.m_dDistanza;
            }
            set
            {
                this.m_dDistanza = value;
            }
        }

        private double m_dDislivello;
        public double Dislivello
        {
            get
            {
                return this.m_dDislivello;
            }
            set
            {
                this.m_dDislivello = value;
            }
        }

        private string m_csColore = "N";
        public string Colore
        {
            get
            {
                return this.m_csColore;
            }
            set
            {
                this.m_csColore = value;
            }
        }

        private String m_csStile = "C";
        public string Stile
        {
            get
            {
                return this.m_csStile;
            }
            set
            {
                this.m_csStile = value;
            }
        }

        private double m_dSquadro = 0;
        public double Squadro
        {
            get
            {
                return this.m_dSquadro;
            }
            set
            {
                this.m_dSquadro = value;
            }
        }

        private double m_dAltezza = 0;
        public double Altezza
        {
            get
            {
                return this.m_dAltezza;
            }
            set
            {
                this.m_dAltezza = value;
            }
        }

        /// <summary>
        /// Each instance starts with its own position object. Nord, Est and Quota below map to its
        /// Y, X and Z.
        /// </summary>
        private AnJobs.AnPoint3d m_cPosition = new AnJobs.AnPoint3d();
        public AnJobs.AnPoint3d Position
        {
            get
            {
                return this.m_cPosition;
            }
            set
            {
                this.m_cPosition = value;
            }
        }

        /// <summary>
        /// North coordinate, stored as Position.Y.
        /// </summary>
        public double Nord
        {
            get
            {
                return this.m_cPosition.Y;
            }
            set
            {
                this.m_cPosition.Y = value;
            }
        }

        /// <summary>
        /// East coordinate, stored as Position.X.
        /// </summary>
        public double Est
        {
            get
            {
                return this.m_cPosition.X;
            }
            set
            {
                this.m_cPosition.X = value;
            }
        }

        /// <summary>
        /// Elevation, stored as Position.Z.
        /// </summary>
        public double Quota
        {
            get
            {
                return this.m_cPosition.Z;
            }
            set
            {
                this.m_cPosition.Z = value;
            }
        }

        #region IsSelected

        private bool m_bIsSelected = false;
        public bool IsSelected
        {
            get
            {
                return this.m_bIsSelected;
            }
            set
            {
                this.m_bIsSelected = value;
            }
        }

        #endregion

        public AnGlobalPoint()
        {
        }

        public AnGlobalPoint(AnGlobalPoint cPoint)
        {
            this.CopyObject(cPoint);
        }

        /// <summary>
        /// Same copy as above, then the name is replaced, so a point can be duplicated under a new
        /// name.
        /// </summary>
        public AnGlobalPoint(AnGlobalPoint cPoint, string csNewName)
        {
            this.CopyObject(cPoint);

            m_csNome = csNewName;
        }

        /// <summary>
        /// Copies the name, comment, survey readings, color, style and position coordinates.
        /// Squadro, Altezza and selection keep this instance's defaults.
        /// </summary>
        private void CopyObject(AnGlobalPoint cPoint)
        {
            this.m_csNome = cPoint.Nome;
            this.m_csCommento = cPoint.Commento;
            this.m_dAngoloOrizz = cPoint.Angolo;
            this.m_dAngZenitale = cPoint.AngZenitale;
            this.m_dDistInclinata = cPoint.DistInclinata;
            this.m_dHPrisma = cPoint.HPrisma;
            this.m_dDislivello = cPoint.Dislivello;
            this.m_dDistanza = cPoint.Distanza;
            this.m_csColore = cPoint.Colore;
            this.m_csStile = cPoint.Stile;
            // The coordinates are written into this instance's Position through the wrappers
            // instead of assigning cPoint.Position.
            this.Nord = cPoint.Nord;
            this.Est = cPoint.Est;
            this.Quota = cPoint.Quota;
        }

        public AnGlobalPoint(string csName, string csComm)
        {
            m_csNome = csName;
            m_csCommento = csComm;
        }

        public AnGlobalPoint(string csName, string csComm, string csColor, string csStile)
        {
            m_csNome = csName;
            m_csCommento = csComm;
            m_csColore = csColor;
            m_csStile = csStile;
        }

        /// <summary>
        /// The position is stored as given. All readings stay zero and the colour and style keep
        /// their defaults.
        /// </summary>
        public AnGlobalPoint(string csName, AnJobs.AnPoint3d cPosition)
        {
            m_csNome = csName;
            m_cPosition = cPosition;
        }

        /// <summary>
        /// Takes raw readings (horizontal angle, zenith angle in gon, slope distance, prism
        /// height). Horizontal distance and height difference are then derived from the zenith
        /// angle and slope distance.
        /// </summary>
        public AnGlobalPoint(string csName, string csComm, double dAngleH, double dAngleV, double dDistIncl, double dHPrisma)
        {
            m_csNome = csName;
            m_csCommento = csComm;
            m_dAngoloOrizz = dAngleH;
            m_dAngZenitale = dAngleV;
            m_dDistInclinata = dDistIncl;
            m_dHPrisma = dHPrisma;
            //Calcolo Dislivello e distanza orizzontale!
            CalcInfoDislivello();
        }

        /// <summary>
        /// Stores name and comment, then derives the slope readings from distance and height difference.
        /// </summary>
        public AnGlobalPoint(string csName, string csComm, double dDist, double dDislivello)
        {
            m_csNome = csName;
            m_csCommento = csComm;
            m_dDistanza = dDist;
            m_dDislivello = dDislivello;
            //Calcolo Ang. Zenitale e dist. inclinata
            CalcInfoIncl();

        }


        /// <summary>
        /// The elevation angle α = atan(Dislivello / Distanza) in radians gives slope = Distanza /
        /// cos α and zenith = 100 − α·200/π gon. For example, Distanza 10 and Dislivello 10 give α
        /// = π/4, slope ≈ 14.142 and zenith 50.
        /// </summary>
        public void CalcInfoIncl()
        {
            double dAngTemp = 0;

            // With zero horizontal distance the point lies straight above or below, or on the
            // station. Slope is set to 0 and zenith to 100 whatever Dislivello is, which also
            // keeps the atan argument from dividing by zero.
            if (m_dDistanza == 0)
            {
                m_dDistInclinata = 0;
                m_dAngZenitale = 100;
                return;
            }//end if
            dAngTemp = System.Math.Atan(m_dDislivello / m_dDistanza);
            double dTemp = System.Math.Cos(dAngTemp);
            // If the cosine were zero, the earlier slope distance would be kept unchanged.
            if (dTemp != 0)
            {
                m_dDistInclinata = m_dDistanza / dTemp;
            }//end if
            m_dAngZenitale = -(dAngTemp / System.Math.PI) * 200 + 100;
        }

        /// <summary>
        /// Inverse of CalcInfoIncl. The zenith angle is turned into radians measured from
        /// horizontal, (z − 100)/200·π. Slope·sin gives the drop below horizontal, which is negated
        /// into Dislivello, and slope·cos gives Distanza. For example, z = 50 and slope 14.142 give
        /// −π/4, so Dislivello is 10 and Distanza is 10. HPrisma is not used.
        /// </summary>
        public void CalcInfoDislivello()
        {
            double dAngTemp = (m_dAngZenitale - 100) / 200 * System.Math.PI;

            double dAltezza = m_dDistInclinata * System.Math.Sin(dAngTemp);

            double dDist = m_dDistInclinata * System.Math.Cos(dAngTemp);

            m_dDislivello = -dAltezza;
            m_dDistanza = dDist;
        }

        /// <summary>
        /// Writes Nome|Commento|Angolo|AngZenitale|DistInclinata|HPrisma. The numbers use the
        /// current culture's format, and position, colour and style are not included.
        /// </summary>
        public override string ToString()
        {
            string csRec = Nome + "|" + Commento + "|" + Angolo.ToString() + "|" + AngZenitale.ToString() + "|" + DistInclinata.ToString() + "|" + HPrisma.ToString();
            return csRec;
        }
    }
}
