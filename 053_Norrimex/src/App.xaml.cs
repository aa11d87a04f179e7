/*
 * The application class exposes static accessors for values taken from the main window. HDraw and
 * LCWind return 0 while WindowMain is null, so callers must treat 0 as unavailable. HView always
 * returns 0.
 */
using System.Windows;

namespace Norrimex
{
    //****************************************************************
    //*
    //*
    //*
    //****************************************************************
    public partial class App : Application
    {
        /// <summary>
        /// Set from outside this class. Until then, the handle accessors fall back to 0.
        /// </summary>
        public static AnMainWpf WindowMain;

        //*******************************************************
        //*
        //*******************************************************
        public static int HDraw
        {
            get
            {
                if (WindowMain != null)
                {
                    return WindowMain.HDrw;
                }

                return 0;
            }
        }

        //*******************************************************
        //*
        //*******************************************************
        public static int HView
        {
            // Returns the constant 0, whatever the state of the main window.
            get { return 0; }
        }

        //*******************************************************
        //*
        //*******************************************************
        public static int LCWind
        {
            get
            {
                if (WindowMain != null)
                {
                    return WindowMain.LcWnd;
                }

                return 0;
            }
        }
    }
}
