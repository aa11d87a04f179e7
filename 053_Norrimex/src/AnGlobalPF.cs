using System;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex
{
    #region AnGlobalPF

    /// <summary>
    /// A fiducial survey point. Fill reads it from one fixed-width cadastral line, and the other
    /// constructors set coordinates and reliability values directly.
    /// </summary>
    public class AnGlobalPF
    {
        public string Nome { get => m_csNome; set => m_csNome = value; }
        public string Commento { get => m_csCommento; set => m_csCommento = value; }
        public double Est { get => m_dEst; set => m_dEst = value; }
        public double Nord { get => m_dNord; set => m_dNord = value; }
        public int Att { get => m_nAttend; set => m_nAttend = value; }
        public double Quota { get => m_dQuota; set => m_dQuota = value; }
        public int AttAlt { get => m_nAttendAlt; set => m_nAttendAlt = value; }
        public string CommAlt { get => m_csCommAlt; set => m_csCommAlt = value; }
        public string Particella { get => m_csParticella; set => m_csParticella = value; }
        public int NumFiduciale { get => m_nFiduciale; set => m_nFiduciale = value; }
        public string Code { get => m_csCode; set => m_csCode = value; }
        public string CodSez { get => m_csCodSez; set => m_csCodSez = value; }
        public int Foglio { get => m_nFoglio; set => m_nFoglio = value; }
        public string Allegato { get => m_csAllegato; set => m_csAllegato = value; }

        string m_csNome="";
        string m_csCommento = "";
        double m_dEst;
        double m_dNord;
        int m_nAttend;
        double m_dQuota;
        int m_nAttendAlt;
        string m_csCommAlt = "";
        string m_csParticella;
        int m_nFiduciale;
        string m_csCode;
        string m_csCodSez;
        int m_nFoglio;
        string m_csAllegato;

        public AnGlobalPF() { }
        public AnGlobalPF(string csName)
        {
            m_csNome = csName;
        }
        public AnGlobalPF(string  csName, string csComm,  double dNord, double dEst, int nAtt, string csCommAlt, double dQuota, int nAttAlt)
        {
            m_csNome = csName;
            m_csCommento = csComm;
            m_dNord = dNord;
            m_dEst  = dEst;
            m_nAttend = nAtt;
            m_csCommAlt = csCommAlt;
            m_dQuota = dQuota;
            m_nAttendAlt = nAttAlt;
        }
        public AnGlobalPF(AnPuntoNoto cPuntoNoto)
        {
            m_csNome = cPuntoNoto.Name;
            m_csCommento = cPuntoNoto.Commento;
            m_dNord = cPuntoNoto.Nord;
            m_dEst = cPuntoNoto.Est;
            // Points built from a known point get fixed reliability values: 52 for the plan
            // position and 4 for the height.
            m_nAttend = 52;
            m_dQuota = cPuntoNoto.Quota;
            m_nAttendAlt = 4;
        }

        /// <summary>
        /// A function that takes in a string input and fills in the fields of the object with the information from the input string.
        /// </summary>
        /// <remarks>
        /// The function extracts specific substrings from the input string and assigns them to corresponding fields in the object. 
        /// The substrings are then trimmed to remove any leading or trailing whitespaces. 
        /// If an integer substring is empty, the field is assigned a value of 0.
        /// </remarks>
        public void Fill(string csInput)
        {
            // Every field sits at a fixed column, so the line must be at least 251 characters or
            // Substring throws. The single spaces between fields are skipped.
            m_csCode = csInput.Substring(0, 4).Trim();
            m_csCodSez = csInput.Substring(4, 1).Trim();

            string cs = csInput.Substring(6, 4).Trim();//FOGLIO
            // An all-blank field gives 0, while any other non-numeric text makes int.Parse throw.
            m_nFoglio = cs == null || cs == "" ? 0 : int.Parse(cs);

            m_csAllegato = csInput.Substring(11, 1).Trim();

            cs = csInput.Substring(13, 4).Trim();// NUM_FIDUCIALE
            m_nFiduciale = cs == null || cs == "" ? 0 : int.Parse(cs);

            m_csParticella = csInput.Substring(18, 11).Trim();
            m_csCommento = csInput.Substring(30, 70).Trim();

			cs = csInput.Substring(101, 12).Trim();// SCOSTAM NORD
            m_dNord= AnUtility.ConvertToDouble(cs);

            cs = csInput.Substring(114, 12).Trim();
            m_dEst = AnUtility.ConvertToDouble(cs);

            cs = csInput.Substring(127, 2).Trim(); // ATTENDIBIL PLAN
            m_nAttend = cs == null || cs == "" ? 0 : int.Parse(cs);

            // These three fields are read but their values are discarded, because cs is
            // reassigned.
            cs = csInput.Substring(130, 4).Trim(); // ACCURATEZZA PLAN
            cs = csInput.Substring(137, 4).Trim(); // LOGISTICA PLAN
            cs = csInput.Substring(142, 6).Trim(); // DATA DETERMINAZIONE

            m_csCommAlt = csInput.Substring(165, 70).Trim(); 

            cs = csInput.Substring(236, 2).Trim(); // ATTENDIBIL ALT
            m_nAttendAlt = cs == null || cs == "" ? 0 : int.Parse(cs);

            cs = csInput.Substring(239, 12).Trim();
            m_dQuota = AnUtility.ConvertToDouble(cs);

            // The name is built last because GetName reads the sheet, attachment, number, code and
            // section set just above.
            m_csNome = GetName();
        }
        /// <summary>
    /// Generates a name string based on the values of NumFiduciale, Foglio, and Allegato.
    /// </summary>
    /// <returns>The generated name string.</returns>
    public string GetName()
    {
        // Convert the NumFiduciale to string
        string csFid = NumFiduciale.ToString();
        // Pad the NumFiduciale with a leading zero if it is less than 10
        if (NumFiduciale < 10)
            csFid = "0" + csFid;
        
        // Set the csJolly variable based on the Allegato value
        string csJolly = "0";
        // An empty or null Allegato is written as "0", so the sheet part always has the attachment
        // character.
        if (!string.IsNullOrEmpty(Allegato))
            csJolly = Allegato;

        // Convert the Foglio to string
        string csFoglio = Foglio.ToString();
        // Pad the Foglio with leading zeros and append the csJolly value
        if (Foglio < 10)
            csFoglio = "00" + csFoglio + csJolly;
        else if (Foglio < 100)
            csFoglio = "0" + csFoglio + csJolly;
        else if (Foglio < 1000)
            csFoglio = csFoglio + csJolly;
        else
        {
            // From 1000 upward, the first two digits turn into a letter through GetPrefixFoglio
            // and the next two digits follow. For example, Foglio 1234 with no attachment gives
            // "C340".
            string cPart3 = Foglio.ToString().Substring(0, 2);
            cPart3 = GetPrefixFoglio(cPart3);
            string cPart1 = Foglio.ToString().Substring(2, 2);
            csFoglio = cPart3 + cPart1 + csJolly;
        }

        // Combine the different parts of the name string
        string csName = "PF" + csFid + "/" + csFoglio + "/" + Code + CodSez;
        
        // Return the generated name string
        return csName;
    }

    /// <summary>
    /// Returns the corresponding prefix for a given Foglio number.
    /// </summary>
    /// <param name="csNum">The Foglio number.</param>
    /// <returns>The prefix corresponding to the given Foglio number.</returns>
        public string GetPrefixFoglio(string csNum)
        {
            // Maps the two leading digits 10 through 29 to letters, with no J or K. Anything else
            // is returned unchanged, so the name falls back to the digits.
            switch (csNum)
            {
                case "10":
                    return "A";
                case "11":
                    return "B";
                case "12":
                    return "C";
                case "13":
                    return "D";
                case "14":
                    return "E";
                case "15":
                    return "F";
                case "16":
                    return "G";
                case "17":
                    return "H";
                case "18":
                    return "I";
                case "19":
                    return "L";
                case "20":
                    return "M";
                case "21":
                    return "N";
                case "22":
                    return "O";
                case "23":
                    return "P";
                case "24":
                    return "Q";
                case "25":
                    return "R";
                case "26":
                    return "S";
                case "27":
                    return "T";
                case "28":
                    return "U";
                case "29":
                    return "V";
                default:
                    return csNum;
            }
        }
    }
    #endregion
}
