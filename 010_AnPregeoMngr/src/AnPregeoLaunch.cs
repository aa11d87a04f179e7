/*
 * Starts elab.exe from a given install folder, passing year, protocol and nature values on its
 * command line, and reports the outcome as an AnPregeoStatus. ProcessExec returns BadParam if any
 * of the three values is empty. Otherwise it joins them with single spaces and hands the line to
 * Elab, which also requires a non-empty path. Any exception while starting or talking to the
 * process yields Fail, and its message is kept in m_csError.
 */
using static AnPregeoMngr.AnPregeoInterface;
using System;
using System.Diagnostics;

namespace AnPregeoMngr
{
    public static class AnPregeoLaunch
    {
        //
        // Funzione di lancio di ANPREGEO ELAB
        //
        public static AnPregeoStatus ProcessExec
                ( string csAnno1
                   , string csProtocollo1
                   , string csNatura1
                   , string csPregeoPath)
        {
            //
            // verifica parametri
            //
            if (string.IsNullOrEmpty(csAnno1)      ||
                string.IsNullOrEmpty(csProtocollo1)||
                string.IsNullOrEmpty(csNatura1)
                )
                return AnPregeoStatus.BadParam;
            //
            // Elaborazione
            //
            return Elab(string.Format("{0} {1} {2}", csAnno1, csProtocollo1, csNatura1), csPregeoPath);

        }
        private static AnPregeoStatus Elab(string csLine1, string csPregeoPath)
        {
            if ( string.IsNullOrEmpty(csLine1) || string.IsNullOrEmpty(csPregeoPath) )
                return AnPregeoStatus.BadParam;
            Process proc = new Process();
            try
            {
                // The path is joined by plain concatenation, so a folder of "D:\P" gives
                // "D:\P\EXE\elab.exe".
                proc.StartInfo.FileName = csPregeoPath + "\\EXE\\elab.exe";
                proc.StartInfo.Arguments = csLine1;
                proc.StartInfo.Verb = "runas";
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                proc.Start();
                // WaitForInputIdle waits for the program's message loop to go idle, and
                // CloseMainWindow then asks its main window to close. Ok is returned without
                // waiting for exit. A program with no graphical interface makes WaitForInputIdle
                // throw, which becomes Fail.
                proc.WaitForInputIdle();
                proc.CloseMainWindow();
                proc.Close();

                return AnPregeoStatus.Ok;
            }
            catch(Exception e1)
            {
                m_csError = e1.Message;
                return AnPregeoStatus.Fail;
            }
        }

        static string m_csError = string.Empty;

    }
}
