/*
 * Holds the connection and selection state shared by RBConnect and the wizard forms as static
 * members, so there is one set per process. DoConnect and SetAccount fill the account fields, the
 * project and date forms set SelectedProject and SelectedSlot, and SaveConnection and AddFile read
 * them back.
 */
using MPRealBimClient;
using System;
using RealBimInterface.Object;

namespace RBInterface
{
    public static class RBDocument
    {
        /// <summary>
        /// Connection data
        /// </summary>
        static string m_csUrl = string.Empty;
        public static string Url
        {
            get { return m_csUrl; }
            set { m_csUrl = value; }
        }

        public static string m_csLogin = string.Empty;
        public static string Login
        {
            get { return m_csLogin; }
            set { m_csLogin = value; }
        }

        public static string m_csPwd = string.Empty;
        public static string Pwd
        {
            get { return m_csPwd; }
            set { m_csPwd = value; }
        }


        /// <summary>
        /// the current selected project id
        /// </summary>
        public static int PrjectRestoreId { get; set; }

        /// <summary>
        /// the current selected project data
        /// </summary>
        public static RBProject SelectedProject { get; set; }

        /// <summary>
        /// the current selected slot
        /// </summary>
        public static DateTime? SelectedSlot { get; set; }

        /// <summary>
        /// Writes the backing fields directly, with the same effect as setting the three
        /// properties.
        /// </summary>
        internal static void SetAccount(string csUrl, string csLogin, string csPwd)
        {
            m_csUrl = csUrl;
            m_csLogin = csLogin;
            m_csPwd = csPwd;
        }

        /// <summary>
        /// Read through RBConnect.ProjectName, which returns "Undefined" when the title is blank.
        /// </summary>
        public static string PrjTitle { get; set; }
    }

}
