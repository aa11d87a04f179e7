/*
 * Drives login, project and date selection against the generated web-service client, then saves
 * the chosen connection to per-user settings and uploads files to the chosen project. Connect
 * creates the shared client in m_cCurrentClient, and Projects and AddFile both call through it, so
 * Connect must succeed first. DoWizard chains the credential form, the project form and the date
 * form, and those forms write the choices into RBDocument. SaveConnection copies RBDocument into
 * Settings1 with the password encrypted, and DoConnect reads the settings back and logs in again.
 * Service error messages are kept in m_csErrorStatus.
 */
using MPRealBimClient;
using MPRealBimClient.MPRealBimService;
using RealBimInterface;
using RealBimInterface.Object;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace RBInterface
{
    public static class RBConnect
    {
        /// <summary>
        /// Created by Connect and replaced on every Connect call; Projects and AddFile fail into
        /// their catch blocks until a Connect has run.
        /// </summary>
        static bim_wsdlPortTypeClient m_cCurrentClient = null;
        /// <summary>
        /// Last error text from a non-"0" service response or from SaveConnection; DoWizard and
        /// DoWizardProjects show it after a failed project listing.
        /// </summary>
        static string m_csErrorStatus = string.Empty;
        static string m_csSerial = string.Empty;
        
        public static int GetVer()
        {
            return 10;
        }

        public static string GetUrlBase()
        {
            // Both URL builders only warn when no serial is set and still return a URL, with
            // nothing in front of the fixed host suffix.
            if (string.IsNullOrWhiteSpace(m_csSerial))
                MessageBox.Show("Please, define serial");

            return "http://" + m_csSerial + ".bimhost.example/realbim/services?wsdl";
        }
        public static string GetUrl()
        {
            if (string.IsNullOrWhiteSpace(m_csSerial))
                MessageBox.Show("Please, define serial");

            return "http://" + m_csSerial + ".bimhost.example/realbim";
        }
        public static void SetSerial(string csSerial)
        {
            m_csSerial = csSerial; 
        }

        /// <summary>
        /// Builds a new client and logs in with both credentials wrapped by Base64Encode. A
        /// response state other than "0" counts as a rejected login and stores the message; any
        /// exception, including an unreachable URL, maps to eFailConnection and records no message.
        /// </summary>
        public static RBInterface.RBStatus Connect(string csUrl, string csLogin, string csPwd)
        {
            try
            {
                string csErrorStatus = string.Empty;
                m_cCurrentClient = MPRealBimConnection.ConnectService(csUrl, "bim_wsdlPort", false, string.Empty, string.Empty, string.Empty, true);

                List<datafield> mesg = new List<datafield>();
                mesg.Add(new datafield { name = "username", value = MPRealBimConnection.Base64Encode(csLogin) });
                mesg.Add(new datafield { name = "password", value = MPRealBimConnection.Base64Encode(csPwd) });

                MAPLoginResponse response = m_cCurrentClient.MAPLogin(mesg.ToArray(), string.Empty);
                if (response.state != "0")
                {
                    m_csErrorStatus = response.ErrorMessage;
                    return RBStatus.eBadLogin;
                }
            }
            catch
            {
                return RBStatus.eFailConnection;
            }
            return RBStatus.eOk;
        }


        /// <summary>
        /// cProjects stays null on any failure. A non-"0" state records the message, while an
        /// exception shows a message box; both return eError, so callers can't tell the two apart
        /// from the status.
        /// </summary>
        public static RBStatus Projects(out item[] cProjects)
        {
            cProjects = null;
            try
            {
                MAPProjectsListResponse response = m_cCurrentClient.MAPProjectsList(null, string.Empty);
                if (response.state != "0")
                {
                    m_csErrorStatus = response.ErrorMessage;
                    return RBStatus.eError;
                }
                cProjects = response.projects;
                return RBStatus.eOk;
            }
            catch(Exception e)
            {
                MessageBox.Show("Invalid URL address or service not available: " + e.Message);
                return RBStatus.eError;
            }
        }

        /// <summary>
        /// Picks a project and date again over the existing connection without the credential form;
        /// RBDocument's account fields are not touched, so SaveConnection writes whatever they
        /// already hold.
        /// </summary>
        public static RBInterface.RBStatus DoWizardProjects()
        {

            item[] Items = null;
            RBInterface.RBStatus eStatus = Projects(out Items);
            if (eStatus != RBInterface.RBStatus.eOk)
            {
                MessageBox.Show(m_csErrorStatus);
                return eStatus;
            }

            // eStatus comes back as eBadParameter only when the project list is null.
            RealBimInterface.RBWizardBForm B = new RealBimInterface.RBWizardBForm(Items, out  eStatus);
            if (eStatus != RBInterface.RBStatus.eOk) 
                return eStatus;

            DialogResult res;
            // The date form's back button closes with DialogResult.No, which repeats the loop and
            // reopens the project form; OK leaves the loop, and Cancel or closing either form
            // aborts. The project form's OK handler has already stored the pick in
            // RBDocument.SelectedProject before it is read here.
            do
            {
                res = B.ShowDialog();
                if (res != System.Windows.Forms.DialogResult.OK)
                    return RBInterface.RBStatus.eCancel;

                RBProject prj1 = RBDocument.SelectedProject;
                if (prj1 == null)
                    return RBInterface.RBStatus.eError;

                RealBimInterface.RBWizardCForm C = new RealBimInterface.RBWizardCForm(prj1, out eStatus);
                if (eStatus != RBInterface.RBStatus.eOk)
                    return eStatus;

                res = C.ShowDialog();
                if (res == System.Windows.Forms.DialogResult.Cancel)
                    return RBInterface.RBStatus.eCancel;
            }
            while (res == System.Windows.Forms.DialogResult.No);

            // Reached only after OK on the date form, whose handler has set
            // RBDocument.SelectedSlot, which SaveConnection needs.
            eStatus = SaveConnection();
            if (eStatus != RBInterface.RBStatus.eOk)
            {
                MessageBox.Show("Error saving connection");
                return eStatus;
            }

            return RBInterface.RBStatus.eOk;
        }


        /// <summary>
        /// Full setup: credential form filled with GetUrlBase, login, project listing, project and
        /// date selection, then save. Each step returns its status at the first failure, and
        /// nothing is saved before the last step.
        /// </summary>
        public static RBInterface.RBStatus DoWizard()
        {
            RealBimInterface.RBWizardAForm A = new RealBimInterface.RBWizardAForm(GetUrlBase());
            DialogResult res = A.ShowDialog();
            if (res != System.Windows.Forms.DialogResult.OK)
                return RBInterface.RBStatus.eCancel;

            RBInterface.RBStatus eStatus = Connect(A.Url(), A.Login(), A.Pwd());
            if (eStatus != RBInterface.RBStatus.eOk)
                return eStatus;

            item[] Items = null;
            eStatus = Projects(out Items);
            if (eStatus != RBInterface.RBStatus.eOk)
            {
                MessageBox.Show(m_csErrorStatus);
                return eStatus;
            }

            // Credentials reach RBDocument only after login and listing succeed, so a failed
            // attempt leaves the earlier account in place.
            RBDocument.SetAccount(A.Url(), A.Login(), A.Pwd());
            
            RealBimInterface.RBWizardBForm B = new RealBimInterface.RBWizardBForm(Items, out  eStatus);
            if (eStatus != RBInterface.RBStatus.eOk) 
                return eStatus;

            // Same back-and-forth loop as in DoWizardProjects.
            do
            {
                res = B.ShowDialog();
                if (res != System.Windows.Forms.DialogResult.OK)
                    return RBInterface.RBStatus.eCancel;

                RBProject prj1 = RBDocument.SelectedProject;
                if (prj1 == null)
                    return RBInterface.RBStatus.eError;

                RealBimInterface.RBWizardCForm C = new RealBimInterface.RBWizardCForm(prj1, out eStatus);
                if (eStatus != RBInterface.RBStatus.eOk)
                    return eStatus;

                res = C.ShowDialog();
                if (res == System.Windows.Forms.DialogResult.Cancel)
                    return RBInterface.RBStatus.eCancel;
            }
            while (res == System.Windows.Forms.DialogResult.No);

            return SaveConnection();
        }


        public static RBInterface.RBStatus  AddFileEx(string csPath)
        {
         // Uses the project id that DoConnect restored from settings together with the eOrtho type
         // id.
         return   AddFile(csPath, RBDocument.PrjectRestoreId, RBFileId.eOrtho);
        }

        public static RBInterface.RBStatus AddFile(string csPath, int PrjId, string idTypeFile, List<int> cPersonOids = null)
        {
            // A zero project id, a missing selected date or a blank path is rejected before the
            // file is touched.
            if (PrjId == 0)
                return RBStatus.eBadParameter;

            if (RBDocument.SelectedSlot == null)
                return RBStatus.eBadParameter;

            if (string.IsNullOrWhiteSpace(csPath))
                return RBStatus.eBadParameter;
                
            DateTime cSlot = RBDocument.SelectedSlot.Value;
            string strPath = RBDocument.Url;
              FileInfo fInfo = new FileInfo(csPath);
            try
            {

                List<datafield> mesg = new List<datafield>();
                    string typeid = idTypeFile;
                    int iActivityOid = PrjId;
                    mesg.Add(new datafield { name = "ProjectId", value = MPRealBimConnection.Base64Encode(iActivityOid.ToString()) });
                    string fileName = System.IO.Path.GetFileName(fInfo.Name);
                    mesg.Add(new datafield { name = "FileName", value = MPRealBimConnection.Base64Encode(fileName) });
                    // The whole file is read into memory and encoded here directly rather than
                    // through Base64Encode; InsertLineBreaks adds a line break every 76
                    // characters. A missing or unreadable file throws into the catch below.
                    string fileBytes = System.Convert.ToBase64String(System.IO.File.ReadAllBytes(csPath), Base64FormattingOptions.InsertLineBreaks);
                    mesg.Add(new datafield { name = "FileBytes", value = fileBytes });
                    // A newly created it-IT culture can be edited, so its short date pattern is
                    // replaced. DateTime.ToString(IFormatProvider) uses the general format, so the
                    // value is the yyyy-MM-dd date followed by the culture's long time pattern.
                    System.Globalization.CultureInfo fr = new System.Globalization.CultureInfo("it-IT");
                    fr.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
                    mesg.Add(new datafield { name = "Date", value = MPRealBimConnection.Base64Encode(cSlot.ToString(fr)) });
                    mesg.Add(new datafield { name = "Type", value = MPRealBimConnection.Base64Encode(typeid) });
                    MAPProjectResourceUploadResponse response = m_cCurrentClient.MAPProjectResourceUpload(mesg.ToArray(), string.Empty); 
                if (response.state != "0")
                {
                    m_csErrorStatus = response.ErrorMessage;
                    return RBStatus.eError;
                }
            }
            catch
            {
                // An exception returns eError without updating m_csErrorStatus, so that field may
                // still hold an older message.
                return RBStatus.eError;
            }
                return RBStatus.eOk;

        }



        /// <summary>
        /// Use this function to check for settings validity
        /// </summary>
        static public int Status
        {
            // Set to 0 by a successful SaveConnection or DoConnect and to 1 by a failed DoConnect
            // or by ResetStatus; the settings default is 1.
            get { return global::RBInterface.Settings1.Default.Status; }
        }

        /// <summary>
        /// Save current settings in permanent storage
        /// </summary>
        public static RBStatus SaveConnection()
        {
            // Needs RBDocument.SelectedProject and SelectedSlot; if either is null, the
            // dereference or the nullable cast throws and the catch returns eError with the
            // exception text.
            try
            {
                global::RBInterface.Settings1.Default.Url = RBDocument.Url;
                global::RBInterface.Settings1.Default.Login = RBDocument.Login;
                // Encrypted for the current Windows user, so only DoConnect running as that user
                // gets the password back.
                global::RBInterface.Settings1.Default.Pwd = ProtectPwd(RBDocument.Pwd);
                global::RBInterface.Settings1.Default.PrjOid = RBDocument.SelectedProject.Oid;
                global::RBInterface.Settings1.Default.SlotDate = (DateTime)RBDocument.SelectedSlot;
                global::RBInterface.Settings1.Default.PrjTitle = RBDocument.SelectedProject.Title;
                RBConnect.ProjectName = RBDocument.SelectedProject.Title;


                // Status is set before Save so that the zero is written together with the other
                // values.
                global::RBInterface.Settings1.Default.Status = 0;
                global::RBInterface.Settings1.Default.Save();
            }

            catch (Exception e)
            {
                m_csErrorStatus = e.Message;
                return RBStatus.eError;
            }

            return RBStatus.eOk;
        }
        private static string ProtectPwd(string csPwd)
        {
            // Null or empty passes through unchanged; otherwise the UTF-8 bytes are encrypted with
            // DPAPI in CurrentUser scope and stored as Base64.
            if (string.IsNullOrEmpty(csPwd))
                return csPwd;

            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(csPwd), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        private static string UnprotectPwd(string csStored)
        {
            // Reverses ProtectPwd. A value that isn't valid Base64, or that DPAPI can't decrypt
            // for this user, is returned unchanged, so a setting that holds the password as
            // entered still works.
            if (string.IsNullOrEmpty(csStored))
                return csStored;

            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(csStored), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return csStored;
            }
            catch (CryptographicException)
            {
                return csStored;
            }
        }

        public static RBStatus DoConnect()
        {
            // A blank saved URL returns eBadLogin without any connection attempt.
            if (string.IsNullOrWhiteSpace(global::RBInterface.Settings1.Default.Url))
                return RBStatus.eBadLogin;

            RBDocument.Url = global::RBInterface.Settings1.Default.Url;
            RBDocument.Login = global::RBInterface.Settings1.Default.Login;
            RBDocument.Pwd = UnprotectPwd(global::RBInterface.Settings1.Default.Pwd);
            // Only the project id is restored; SelectedProject stays as it is until GetCurProject
            // or a wizard sets it.
            RBDocument.PrjectRestoreId = global::RBInterface.Settings1.Default.PrjOid;
            RBDocument.SelectedSlot = global::RBInterface.Settings1.Default.SlotDate;
            RBDocument.PrjTitle = global::RBInterface.Settings1.Default.PrjTitle;
         
           RBStatus eStatus = Connect(RBDocument.Url, RBDocument.Login, RBDocument.Pwd);
            if (eStatus != RBStatus.eOk)
            {
                // Status changes only in memory here; this method doesn't call Save.
                global::RBInterface.Settings1.Default.Status = 1;
                return eStatus;
            }

            global::RBInterface.Settings1.Default.Status = 0;
            return RBStatus.eOk;
        }

        /// <summary>
        /// Get current project name
        /// </summary>
        public static string ProjectName
        {
            get 
            {
                if (string.IsNullOrWhiteSpace(RBDocument.PrjTitle))
                    return "Undefined";

                return RBDocument.PrjTitle; 
            }
            set
            {
                // Writes through to RBDocument.PrjTitle, which SaveConnection and ResetStatus set
                // through this property.
                RBDocument.PrjTitle = value;
                
            }
        }

        /// <summary>
        /// Get current slot string
        /// </summary>
        public static string Slot
        {
            get 
            {
                if (RBDocument.SelectedSlot == null)
                    return "Undefined";

                string strdom = string.Empty;
                DateTime? dom = RBDocument.SelectedSlot;
                if (dom.HasValue)
                    strdom = dom.Value.Day + "-" + dom.Value.Month + "-" + dom.Value.Year;

                if (string.IsNullOrWhiteSpace(strdom))
                    return "Undefined";
                return strdom; 
            }
        }

        /// <summary>
        /// Fetches the project list again and selects the entry whose Oid equals the restored id;
        /// returns eError with no message when none matches.
        /// </summary>
        static RBInterface.RBStatus GetCurProject()
        {
            item[] Items = null;
            RBInterface.RBStatus eStatus = Projects(out Items);
            if (eStatus != RBInterface.RBStatus.eOk)
                return eStatus;

            foreach (RBProject it in RBProject.CastFrom(Items))
                if (it.Oid == RBDocument.PrjectRestoreId)
                {
                    RBDocument.SelectedProject = it;
                    return RBInterface.RBStatus.eOk;
                }
            return    RBInterface.RBStatus.eError;

        }

        /// <summary>
        /// Reopens only the date form for the saved project. Any result except Cancel, including No
        /// from the back button, goes on to save.
        /// </summary>
        public static RBInterface.RBStatus DoWizardSlots()
        {
             RBInterface.RBStatus eStatus = GetCurProject();
            if (eStatus != RBInterface.RBStatus.eOk)
                return eStatus;

             RBProject prj1 = RBDocument.SelectedProject;
                if (prj1 == null)
                    return RBInterface.RBStatus.eError;
            eStatus = RBInterface.RBStatus.eError;
            RealBimInterface.RBWizardCForm C = new RealBimInterface.RBWizardCForm(prj1, out eStatus);
            if (eStatus != RBInterface.RBStatus.eOk)
                return eStatus;

            if (C.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return RBInterface.RBStatus.eCancel;


            eStatus = SaveConnection();
            if (eStatus != RBInterface.RBStatus.eOk)
            {
                MessageBox.Show("Error saving connection");
                return eStatus;
            }

            return RBInterface.RBStatus.eOk;
        }

        /// <summary>
        /// Marks the settings invalid and blanks the saved connection fields and the in-memory
        /// title; SlotDate keeps its value and nothing here calls Save.
        /// </summary>
        public static void ResetStatus()
        {
            global::RBInterface.Settings1.Default.Status = 1;

            global::RBInterface.Settings1.Default.Url = string.Empty; ;
            global::RBInterface.Settings1.Default.Login = string.Empty; ;
            global::RBInterface.Settings1.Default.Pwd = string.Empty; ;
            global::RBInterface.Settings1.Default.PrjOid = 0;
            global::RBInterface.Settings1.Default.PrjTitle = string.Empty; ;
            RBConnect.ProjectName = string.Empty;
        }
    }
}
