/*
 * Keeps a set of on/off display flags named ViewFinca… and a list of extra string entries, and
 * turns the flags into heights for two groups of rows. GetAltezzaFincheTerr and
 * GetAltezzaOtherFinche each add either a fixed multiple of a scale factor or a caller-given
 * height for every flag that is on, so the flags must be set before either is called.
 * InizializeFromProperties fills the flags and the list from the application settings, and
 * SaveInfoProperties writes them back and saves. The two settings methods cover the same 14 flags,
 * and the other six keep whatever value they hold in memory.
 */
using System;
using System.Collections.Generic;

namespace ZenriTra
{
    public class AnpProfileFinche
    {
        /// <summary>
        /// These five flags start on and are exactly the ones GetAltezzaFincheTerr reads, so a new
        /// instance gives a non-zero height from it whenever its inputs are positive.
        /// </summary>
        private Boolean m_bViewFincaPicchetti = true;
        private Boolean m_bViewFincaPunti = true;
        private Boolean m_bViewFincaDistParz = true;
        private Boolean m_bViewFincaDistProgr = true;
        private Boolean m_bViewFincaQuoteTerreno = true;
        /// <summary>
        /// Pendenze, PendenzeGradi, DistEttometriche and DistanzeIncl start off, and when on each
        /// adds 7 times the scale factor in GetAltezzaOtherFinche.
        /// </summary>
        private Boolean m_bViewFincaPendenze = false;
        private Boolean m_bViewFincaPendenzeGradi = false;
        private Boolean m_bViewFincaDistEttometriche = false;
        private Boolean m_bViewFincaPendenzeProg = false;
        private Boolean m_bViewFincaPendenzeGradProg = false;
        private Boolean m_bViewFincaDistanzeIncl = false;
        private Boolean m_bViewFincaDistProgrProg = true;
        private Boolean m_bViewFincaQuoteProg = true;
        /// <summary>
        /// Backs the property ViewFincaPicchettiProg rather than a property of its own name, and
        /// that property is loaded and saved through g_bProfileViewFincaPicchettiProg.
        /// </summary>
        private Boolean m_bViewFincaPicchettiOtherProg = false;
        /// <summary>
        /// The settings methods never read or write this flag, PendenzeGradOtherProg,
        /// DistProgrOtherProg, QuoteOtherProg, DistanzeInclProgr or DiffQuoteTerrProj, so each
        /// keeps its initializer value until it is set through its property.
        /// </summary>
        private Boolean m_bViewFincaPendenzeOtherProg = false;
        private Boolean m_bViewFincaPendenzeGradOtherProg = false;
        private Boolean m_bViewFincaDistProgrOtherProg = true;
        private Boolean m_bViewFincaQuoteOtherProg = true;
        /// <summary>
        /// This is the only flag of that group that a height method reads: when it is on,
        /// GetAltezzaOtherFinche adds a full dHeightFinche for it.
        /// </summary>
        private Boolean m_bViewFincaDistanzeInclProgr = false;
        private Boolean m_bViewDiffQuoteTerrProj = false;
        /// <summary>
        /// The settings hold these entries as one string with each entry followed by '$'.
        /// InizializeFromProperties splits that string and SaveInfoProperties joins it.
        /// </summary>
        private List<string> m_csFincheNuove = new List<string>();

        public Boolean ViewFincaPicchetti
        {
            get
            {
                return m_bViewFincaPicchetti;
            }
            set
            {
                m_bViewFincaPicchetti = value;
            }
        }

        public Boolean ViewFincaPunti
        {
            get
            {
                return m_bViewFincaPunti;
            }
            set
            {
                m_bViewFincaPunti = value;
            }
        }

        public Boolean ViewFincaDistParz
        {
            get
            {
                return m_bViewFincaDistParz;
            }
            set
            {
                m_bViewFincaDistParz = value;
            }
        }


        public Boolean ViewFincaDistProgr
        {
            get
            {
                return m_bViewFincaDistProgr;
            }
            set
            {
                m_bViewFincaDistProgr = value;
            }
        }


        public Boolean ViewFincaQuoteTerreno
        {
            get
            {
                return m_bViewFincaQuoteTerreno;
            }
            set
            {
                m_bViewFincaQuoteTerreno = value;
            }
        }

        public Boolean ViewFincaPendenze
        {
            get
            {
                return m_bViewFincaPendenze;
            }
            set
            {
                m_bViewFincaPendenze = value;
            }
        }

        public Boolean ViewFincaPendenzeGradi
        {
            get
            {
                return m_bViewFincaPendenzeGradi;
            }
            set
            {
                m_bViewFincaPendenzeGradi = value;
            }
        }

        public Boolean ViewFincaDistEttometriche
        {
            get
            {
                return m_bViewFincaDistEttometriche;
            }
            set
            {
                m_bViewFincaDistEttometriche = value;
            }
        }


        public Boolean ViewFincaDistProgrProg
        {
            get
            {
                return m_bViewFincaDistProgrProg;
            }
            set
            {
                m_bViewFincaDistProgrProg = value;
            }
        }

        public Boolean ViewFincaQuoteProg
        {
            get
            {
                return m_bViewFincaQuoteProg;
            }
            set
            {
                m_bViewFincaQuoteProg = value;
            }
        }


        public Boolean ViewFincaPendenzeProg
        {
            get
            {
                return m_bViewFincaPendenzeProg;
            }
            set
            {
                m_bViewFincaPendenzeProg = value;
            }
        }

        public Boolean ViewFincaPendenzeGradProg
        {
            get
            {
                return m_bViewFincaPendenzeGradProg;
            }
            set
            {
                m_bViewFincaPendenzeGradProg = value;
            }
        }


        public Boolean ViewFincaDistProgrOtherProg
        {
            get
            {
                return m_bViewFincaDistProgrOtherProg;
            }
            set
            {
                m_bViewFincaDistProgrOtherProg = value;
            }
        }

        public Boolean ViewFincaQuoteOtherProg
        {
            get
            {
                return m_bViewFincaQuoteOtherProg;
            }
            set
            {
                m_bViewFincaQuoteOtherProg = value;
            }
        }


        /// <summary>
        /// The property name differs from its field: it reads and writes
        /// m_bViewFincaPicchettiOtherProg.
        /// </summary>
        public Boolean ViewFincaPicchettiProg
        {
            get
            {
                return m_bViewFincaPicchettiOtherProg;
            }
            set
            {
                m_bViewFincaPicchettiOtherProg = value;
            }
        }



        public Boolean ViewFincaPendenzeOtherProg
        {
            get
            {
                return m_bViewFincaPendenzeOtherProg;
            }
            set
            {
                m_bViewFincaPendenzeOtherProg = value;
            }
        }

        public Boolean ViewFincaPendenzeGradOtherProg
        {
            get
            {
                return m_bViewFincaPendenzeGradOtherProg;
            }
            set
            {
                m_bViewFincaPendenzeGradOtherProg = value;
            }
        }

        public Boolean ViewFincaDistanzeIncl
        {
            get
            {
                return m_bViewFincaDistanzeIncl;
            }
            set
            {
                m_bViewFincaDistanzeIncl = value;
            }
        }


        public Boolean ViewFincaDistanzeInclProgr
        {
            get
            {
                return m_bViewFincaDistanzeInclProgr;
            }
            set
            {
                m_bViewFincaDistanzeInclProgr = value;
            }
        }


        public Boolean ViewDiffQuoteTerrProj
        {
            get
            {
                return m_bViewDiffQuoteTerrProj;
            }
            set
            {
                m_bViewDiffQuoteTerrProj = value;
            }
        }

        /// <summary>
        /// The setter swaps the list reference. The next InizializeFromProperties clears and
        /// refills whichever list is held at that moment, so a list handed in here is emptied in
        /// place. Both settings methods use the list directly, so it must not be null when they
        /// run.
        /// </summary>
        public List<string> FincheNuove
        {
            get
            {
                return m_csFincheNuove;
            }
            set
            {
                m_csFincheNuove = value;
            }
        }



        /// <summary>
        /// Sums heights for the first group. Punti and Picchetti add 5 scale units each, DistParz
        /// adds 7, and DistProgr and QuoteTerreno each add a full dHeightFinche. For example, with
        /// the defaults (all five on), dFattScFinche 2 and dHeightFinche 10 the result is 10 + 10 +
        /// 14 + 10 + 10 = 54. With all five off it is 0.0.
        /// </summary>
        public double GetAltezzaFincheTerr(double dFattScFinche, double dHeightFinche)
        {
            double dResult = 0.0;

            if (m_bViewFincaPunti)
            {
                dResult += 5 * dFattScFinche;
            }
            if (m_bViewFincaPicchetti)
            {
                dResult += 5 * dFattScFinche;
            }
            if (m_bViewFincaDistParz)
            {
                dResult += 7 * dFattScFinche;
            }
            if (m_bViewFincaDistProgr)
            {
                dResult += dHeightFinche;
            }
            if (m_bViewFincaQuoteTerreno)
            {
                dResult += dHeightFinche;
            }
            return dResult;

        }

        /// <summary>
        /// Sums heights for the second group. Pendenze, PendenzeGradi, DistEttometriche and
        /// DistanzeIncl add 7 scale units each, DistanzeInclProgr adds dHeightFinche, and
        /// bIsProfTrac adds one more dHeightFinche whatever the flags are. For example, with the
        /// defaults, dFattScFinche 2, dHeightFinche 10 and bIsProfTrac true, only the bIsProfTrac
        /// row counts, giving 10. Turning on Pendenze and DistanzeIncl gives 14 + 10 + 14 = 38.
        /// Flags whose names end in Prog or OtherProg are not read here.
        /// </summary>
        public double GetAltezzaOtherFinche(double dFattScFinche, double dHeightFinche, Boolean bIsProfTrac)
        {
            double dResult = 0.0;

            if (m_bViewFincaPendenze)
            {
                dResult += 7 * dFattScFinche;
            }
            if (m_bViewFincaPendenzeGradi)
            {
                dResult += 7 * dFattScFinche;
            }
            if (m_bViewFincaDistEttometriche)
            {
                dResult += 7 * dFattScFinche;
            }
            if (bIsProfTrac)
            {
                dResult += dHeightFinche;
            }
            if (m_bViewFincaDistanzeIncl)
            {
                dResult += 7 * dFattScFinche;
            }
            if (m_bViewFincaDistanzeInclProgr)
            {
                dResult += dHeightFinche;
            }

            return dResult;

        }

        /// <summary>
        /// Reads 14 flags from Properties.Settings.Default through their setters, then rebuilds
        /// FincheNuove from the stored string. The six flags not assigned here keep their current
        /// values.
        /// </summary>
        internal void InizializeFromProperties()
        {
            ViewFincaPicchetti = Properties.Settings.Default.g_bProfileViewFincaPicchetti;
            ViewFincaPunti = Properties.Settings.Default.g_bProfileViewFincaPunti;
            ViewFincaDistParz = Properties.Settings.Default.g_bProfileViewFincaDistParz;
            ViewFincaDistProgr = Properties.Settings.Default.g_bProfileViewFincaDistProgr;
            ViewFincaQuoteTerreno = Properties.Settings.Default.g_bProfileViewFincaQuoteTerreno;
            ViewFincaPendenze = Properties.Settings.Default.g_bProfileViewFincaPendenze;
            ViewFincaPendenzeGradi = Properties.Settings.Default.g_bProfileViewFincaPendenzeGradi;
            ViewFincaDistEttometriche = Properties.Settings.Default.g_bProfileViewFincaDistEttometriche;
            ViewFincaDistanzeIncl = Properties.Settings.Default.g_bProfileViewFincaDistanzeIncl;

            ViewFincaPicchettiProg = Properties.Settings.Default.g_bProfileViewFincaPicchettiProg;
            ViewFincaQuoteProg = Properties.Settings.Default.g_bProfileViewFincaQuoteProg;
            ViewFincaDistProgrProg = Properties.Settings.Default.g_bProfileViewFincaDistProgrProg;
            ViewFincaPendenzeProg = Properties.Settings.Default.g_bProfileViewFincaPendenzeProg;
            ViewFincaPendenzeGradProg = Properties.Settings.Default.g_bProfileViewFincaPendenzeGradProg;


            // Clearing first makes repeated loads replace the list instead of appending duplicate
            // entries.
            FincheNuove.Clear();
            // The stored string is split on '$'. A string written by SaveInfoProperties ends with
            // '$' and so yields an empty last piece: for example, "A$B$" splits into "A", "B" and
            // "".
            string[] sDesc = Properties.Settings.Default.g_csProfileFincheNuove.Split('$');
            foreach (string s in sDesc)
            {
                // This drops that trailing empty piece and any empty piece from doubled '$'. As a
                // result, an empty entry in the list does not survive a save and load round trip.
                if (string.IsNullOrEmpty(s))
                {
                    continue;
                }
                FincheNuove.Add(s);
            }
        }

        /// <summary>
        /// Writes the same 14 flags back, joins FincheNuove into one string and persists the
        /// settings. Values assigned to Properties.Settings.Default reach storage only through the
        /// Save call at the end.
        /// </summary>
        internal void SaveInfoProperties()
        {
            Properties.Settings.Default.g_bProfileViewFincaPicchetti = ViewFincaPicchetti;
            Properties.Settings.Default.g_bProfileViewFincaPunti = ViewFincaPunti;
            Properties.Settings.Default.g_bProfileViewFincaDistParz = ViewFincaDistParz;
            Properties.Settings.Default.g_bProfileViewFincaDistProgr = ViewFincaDistProgr;
            Properties.Settings.Default.g_bProfileViewFincaQuoteTerreno = ViewFincaQuoteTerreno;

            Properties.Settings.Default.g_bProfileViewFincaPendenze = ViewFincaPendenze;
            Properties.Settings.Default.g_bProfileViewFincaPendenzeGradi = ViewFincaPendenzeGradi;
            Properties.Settings.Default.g_bProfileViewFincaDistEttometriche = ViewFincaDistEttometriche;
            Properties.Settings.Default.g_bProfileViewFincaDistanzeIncl = ViewFincaDistanzeIncl;

            Properties.Settings.Default.g_bProfileViewFincaQuoteProg = ViewFincaQuoteProg;
            Properties.Settings.Default.g_bProfileViewFincaDistProgrProg = ViewFincaDistProgrProg;
            Properties.Settings.Default.g_bProfileViewFincaPendenzeProg = ViewFincaPendenzeProg;
            Properties.Settings.Default.g_bProfileViewFincaPendenzeGradProg = ViewFincaPendenzeGradProg;
            Properties.Settings.Default.g_bProfileViewFincaPicchettiProg = ViewFincaPicchettiProg;


            // Each entry is followed by '$', so ["A","B"] becomes "A$B$" and an empty list becomes
            // an empty string. An entry that itself contains '$' comes back as several entries on
            // the next load.
            string sDesc = "";
            foreach (string s in FincheNuove)
            {
                sDesc += s + "$";
            }
            Properties.Settings.Default.g_csProfileFincheNuove = sDesc;

            Properties.Settings.Default.Save();
        }
    }
}
