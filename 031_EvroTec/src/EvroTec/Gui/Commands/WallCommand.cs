/*
 * Ribbon command that is always enabled and, on each execution, calls
 * BimBootstrapper.TogglePaletteStaticAsync.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;

using EvroTec.Core.System;



namespace EvroTec.Gui.Commands
{
    public class WallCommand : ICommand
    {       
        /// <summary>
        /// Never raised, because CanExecute has no state that could change.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {            
            BimBootstrapper.TogglePaletteStaticAsync(); 
        }
    }
}
