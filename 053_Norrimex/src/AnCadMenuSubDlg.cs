/*
 * Shows a popup window of CAD command buttons, grouped into one panel per submenu type.
 * ViewSubMenu records the requested type, hides every panel through PanelsHide and then makes only
 * the matching panel visible. Moving the mouse off the window hides it instead of closing it, so
 * the same instance can be shown again for another submenu. The button handlers keep no drawing
 * state of their own: they forward to static AnCadMenuController methods or to Program.PromptMng.
 */
using System.IO;
using System.Windows;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex
{
    public partial class AnCadMenuSubDlg: Window
    {
        /// <summary>
        /// Starts as None and is overwritten at the start of every ViewSubMenu call, so it holds
        /// the last requested type even when no panel ends up visible.
        /// </summary>
        public AnSubMenuType CurrentSubMenuType = AnSubMenuType.None;

        public AnCadMenuSubDlg()
        {
            InitializeComponent();
        }
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only valid when the window was opened with ShowDialog, which
            // then returns false to the caller.
            DialogResult = false;
            Close();
        }
        public void ViewSubMenu(AnSubMenuType cPanelType)
        {
            CurrentSubMenuType = cPanelType;
            // Hiding every panel first guarantees that at most one panel is visible once the
            // switch below has run.
            PanelsHide();

            switch (cPanelType)
            {
                // None and any unlisted value leave all panels hidden, so the window shows no
                // command group.
                case AnSubMenuType.None:
                    break;
                case AnSubMenuType.File:
                    m_pnlFile.Visibility = Visibility.Visible;
                    break;
                case AnSubMenuType.Format:
                    m_pnlFormat.Visibility = Visibility.Visible;
                    break;
                case AnSubMenuType.Insert:
                    m_pnlInsert.Visibility = Visibility.Visible;
                    break;
                case AnSubMenuType.Modify:
                    m_pnlModify.Visibility = Visibility.Visible;
                    break;
                case AnSubMenuType.Draw:
                    m_pnlDraw.Visibility = Visibility.Visible;
                    break;
                case AnSubMenuType.Edit:
                    m_pnlEdit.Visibility = Visibility.Visible;
                    break;
                case AnSubMenuType.Tools:
                    m_pnlTools.Visibility = Visibility.Visible;
                    break;
                case AnSubMenuType.View:
                    m_pnlView.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Every submenu panel is reset, so no panel keeps its state through a submenu switch.
        /// </summary>
        private void PanelsHide()
        {
            // Hidden, unlike Collapsed, keeps each panel's layout space reserved, so the window's
            // size does not change when the visible panel changes.
            m_pnlDraw.Visibility = Visibility.Hidden;
            m_pnlFile.Visibility = Visibility.Hidden;
            m_pnlView.Visibility = Visibility.Hidden;
            m_pnlEdit.Visibility = Visibility.Hidden;
            m_pnlTools.Visibility = Visibility.Hidden;
            m_pnlFormat.Visibility = Visibility.Hidden;
            m_pnlInsert.Visibility = Visibility.Hidden;
            m_pnlModify.Visibility = Visibility.Hidden;
        }
        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The window is only hidden, not closed, so its panels and CurrentSubMenuType are kept
            // for the next ViewSubMenu call.
            this.Visibility = Visibility.Hidden;
        }
        private void m_btnZoomExt_Click(object sender, RoutedEventArgs e)
        {
           Program.PromptMng.ZoomExtents();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Program.PromptMng.ZoomWin(0, 0,0,0);
        }

        private void m_btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Like the handlers below, this forwards to a static controller method, so file and
            // drawing behaviour is changed there, not in this window.
            AnCadMenuController.LoadDwg();
        }
        private void m_btnSave_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.SaveDwg();
        }
        private void m_btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.SaveAsDwg();
        }
        private void m_btnNew_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.NewDwg("");
        }
        private void m_btnPrint_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.Print();
        }
        private void m_btnLine_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DrawLine();
        }
        private void m_btnPolyline_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DrawPolyLine();
        }
        private void m_btnCerchio_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DrawCircle();
        }
        private void m_btnPoligono_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DrawPoligono();
        }
        private void m_btnRett_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DrawRettangolo();
        }
        private void m_btnArc_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DrawArc();
        }
        private void m_btnEllisse_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DrawEllisse();
        }
    }
}
