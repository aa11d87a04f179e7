/*
 * Runs moduli.exe with the csIDLibretto1 value as its only argument and returns Ok once the
 * program has finished. ProcessExec returns BadParam for an empty value. Moduli builds the
 * executable path from the install folder. Any exception while starting or waiting becomes Fail,
 * with the message stored in m_csError.
 */
using static AnPregeoMngr.AnPregeoInterface;
using System;
using System.Diagnostics;

namespace AnPregeoMngr
{
    public static class AnPregeoLaunch1
    {
        //
        // Funzione di lancio di MODULI
        //
        public static AnPregeoStatus ProcessExec
                ( string csIDLibretto1
                , string csPregeoPath)
        {
            //
            // verifica parametri
            //
            if (string.IsNullOrEmpty(csIDLibretto1))
                return AnPregeoStatus.BadParam;
            //
            // Elaborazione
            //
            return Moduli(csIDLibretto1, csPregeoPath);
        }
        /// <summary>
        /// Unlike Elab, csPregeoPath is not checked here; if empty, the default install path is used.
        /// </summary>
        private static AnPregeoStatus Moduli(string csIDLibretto1, string csPregeoPath)
        {
            if (string.IsNullOrEmpty(csIDLibretto1))
                return AnPregeoStatus.BadParam;
            Process proc = new Process();
            try
            {
                // Path.Combine adds separators as needed, so both "D:\P" and "D:\P\" give
                // "D:\P\EXE\moduli.exe".
                proc.StartInfo.FileName = string.IsNullOrEmpty(csPregeoPath)
                    ? "c:\\PREGEO\\EXE\\moduli.exe"
                    : System.IO.Path.Combine(csPregeoPath, "EXE", "moduli.exe");
                proc.StartInfo.Arguments = csIDLibretto1;
                proc.StartInfo.Verb = "runas";
                proc.Start();
                // This blocks the caller until moduli.exe exits, however long that takes.
                proc.WaitForExit();
                return AnPregeoStatus.Ok;
            }
            catch (Exception e1)
            {
                m_csError = e1.Message;
                return AnPregeoStatus.Fail;
            }

        }

        static string m_csError = string.Empty;

    }
}
