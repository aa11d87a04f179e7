/*
 * Holds two strings, Fiduciale1 and Fiduciale2, and three doubles, Calcolata, Rilevata and
 * Differenza, each exposed as a plain read-write property over a private field.
 */
namespace Norrimex
{
    public class AnGlobalAnalisiFid
    {
        private string m_csFiduciale1;
        public string Fiduciale1
        {
            get {return m_csFiduciale1;}
            set {m_csFiduciale1 = value;}
        }

        private string m_csFiduciale2;
        public string Fiduciale2
        {
            get { return m_csFiduciale2; }
            set { m_csFiduciale2 = value; }
        }

        private double m_dCalcolata;
        public double Calcolata
        {
            get { return m_dCalcolata; }
            set { m_dCalcolata = value; }
        }

        private double m_dRilevata;
        public double Rilevata
        {
            get { return m_dRilevata; }
            set { m_dRilevata = value; }
        }

        private double m_dDifferenza;
        public double Differenza
        {
            get { return m_dDifferenza; }
            set { m_dDifferenza = value; }
        }

        /// <summary>
        /// Stores the five values as given. Differenza is not computed from Calcolata and Rilevata,
        /// so whoever changes either of those must also set Differenza.
        /// </summary>
        public AnGlobalAnalisiFid(string csFiduciale1, string csFiduciale2, double dCalcolata, double dRilevata, double dDifferenza)
        {
            m_csFiduciale1 = csFiduciale1;
            m_csFiduciale2 = csFiduciale2;
            m_dCalcolata = dCalcolata;
            m_dRilevata = dRilevata;
            m_dDifferenza = dDifferenza;
        }
    }
}
