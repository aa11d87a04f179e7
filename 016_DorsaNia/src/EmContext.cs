/*
 * Holds process-wide static state: a current file name, three coordinates, a height and an active
 * flag. Clone copies the current file to the first unused numbered name in the same folder.
 * Failures do not throw. They come back as a false return, with the exception message in
 * LastError.
 */
using System;
using System.IO;
namespace DorsaNia
{
    public static class EmContext
    {
        private static string LastErrorBase;
        public static string LastError
        {
            get { return LastErrorBase; }
            private set { LastErrorBase = value; }
        }
        public static bool Clone(out string csFileName)
        {
            csFileName = string.Empty;
            try
            {
                int i = 1;
                // For example, FileName "C:\img\a.png" gives the base "C:\img\a", and the loop
                // tries "C:\img\a_1.png", then "C:\img\a_2.png", and so on until a name does not
                // exist.
                string csBase = Path.GetDirectoryName(FileName) + "\\" + Path.GetFileNameWithoutExtension(FileName);
                while (true)
                {
                    csFileName = csBase + "_" + (i).ToString() + Path.GetExtension(FileName);
                    if (File.Exists(csFileName) == false)
                        break;
                    i++;
                }
                // File.Copy is called without overwrite, so it throws if the target already
                // exists. The catch below turns that into a false return.
                File.Copy(FileName, csFileName);
                return true;
            }
            catch (Exception ce)
            {
                LastError = ce.Message;
                return false;
            }
        }
        public static double X { get; set; }
        public static double Y { get; set; }
        public static double Z { get; set; }
        public static double Heiht { get; set; }
        public static bool Active { get; set; }
        public static string FileName { get; set; }
    }
}
