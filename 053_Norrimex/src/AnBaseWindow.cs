/*
 * Base window that, whenever a derived window closes, returns focus to the active document through
 * Program.PromptMng.
 */
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;

namespace Norrimex
{
    public class AnBaseWindow : Window
    {
        public AnBaseWindow()
        {
            Closed += new System.EventHandler(Window_Closed);
        }

        void Window_Closed(object sender, System.EventArgs e)
        {
            Program.PromptMng.SetFocusToActiveDocument();
        }
    }
}
