using System;
using System.Text;
using System.IO;




namespace MasterActivationKeyCode
{
    internal class Expire
    {
        private string csErrors = "NONE";
        private string csEvaluationVersion = "OFF";

        private double m_dDaysSelect;
        private string m_dDateInstall;

        private TimeSpan m_tDaysRemaining;
        private DateTime m_cDateInstalled;
        private DateTime m_cDateEnd;

        private string m_csPathFileName;
        private bool m_bStatus;

        public double daysSelect
        {
            set { m_dDaysSelect = value; }
        }

        public string GetContenFile()
        {
            string csStringa = "";
            StreamReader cFile = new StreamReader(m_csPathFileName);
            while (!cFile.EndOfStream)
            {
                csStringa += cFile.ReadLine();
            }
            cFile.Close();
            return csStringa;
        }

        public void SetContentFile(string csContent)
        {
            if (!File.Exists(m_csPathFileName))
            {
                using (FileStream fs = File.Create(m_csPathFileName))
                {
                    Byte[] info = new UTF8Encoding(true).GetBytes(csContent);
                    // Add some information to the file.
                    if (fs.Read(info, 0, info.Length) == 0)
                    {
                        fs.Write(info, 0, info.Length);
                    }
                    fs.Flush();
                    fs.Close();
                }
            }
        }

        public string filePathName
        {
            set { m_csPathFileName = value; }
        }

        public string dateInstall
        {
            set { m_dDateInstall = value; }
        }

        public bool expireStatus
        {
            get
            {
                compareDate();
                return m_bStatus;
            }
        }

        public string errorStatus
        {
            get
            {
                errorCheck();
                return csErrors;
            }
        }

        public double daysRemaining
        {
            get
            {
                m_tDaysRemaining = m_cDateEnd.Subtract(getCurrentDate());
                return m_tDaysRemaining.TotalDays + 1;
            }
        }

        private void errorCheck()
        {
            if (csEvaluationVersion != "ON" && csEvaluationVersion != "OFF" || csEvaluationVersion == "")
            {
                csErrors = "EvaluationVersion Tag is not properly set!!!"; ;
            }

            if (csEvaluationVersion == "OFF")
            {
                csErrors = "EvaluationVersion Tag property is set to OFF";
            }

            if (m_dDaysSelect == 0)
            {
                csErrors = "Expiration days cannot be zero or empty !!!";
            }

            if (m_dDateInstall == "")
            {
                csErrors = "Installation date is empty or null value !!!";
            }
        }

        private void start()
        {
            if (csEvaluationVersion == "ON")
            {
                if (m_dDaysSelect != 0 && m_dDateInstall != "")
                {
                    parseTheDate(m_dDateInstall);
                    getDateEnd();
                }
                else
                {
                    errorCheck();
                }
            }
            else
            {
                if (csEvaluationVersion == "OFF")
                {
                    errorCheck();
                }
            }
        }

        public string evaluationVersion
        {
            set { csEvaluationVersion = value; start(); }
        }

        private void parseTheDate(string localdate)
        {
            try
            {
                m_cDateInstalled = DateTime.Parse(localdate);
            }
            catch(Exception ex)
            {
                csErrors = ex.ToString();
            }
        }

        private DateTime getCurrentDate()
        {
            return DateTime.Today;
        }

        private void compareDate()
        {
            DateTime tEnd, tNow;
            bool bStatus = false;

            tEnd = m_cDateEnd;
            tNow = getCurrentDate();

            if (tNow <= tEnd)
            {
                bStatus = true; ;
            }

            if (tNow < m_cDateInstalled)
            {
                bStatus = false;
            }

            if (tNow > tEnd)
            {
                bStatus = false;
            }

            m_bStatus = bStatus;
        }

        private void getDateEnd()
        {
            double nI = 0;
            DateTime tExit = m_cDateInstalled.AddDays(nI);

            while (nI < m_dDaysSelect)
            {
                tExit = m_cDateInstalled.AddDays(nI);
                nI++;
            }

            m_cDateEnd = tExit;
        }
    }
}
