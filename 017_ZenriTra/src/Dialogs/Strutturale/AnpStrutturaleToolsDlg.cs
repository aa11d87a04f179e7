/*
 * Acts as a tool palette whose buttons each start a drawing command in the active AutoCAD
 * document. Most actions follow the same sequence. They clear the two shared CommandsLisp flags
 * and send nESC escape keystrokes 100 ms apart to end whatever is running. They then set the flag
 * and orientation the queued command reads, queue the command string, and return focus to the
 * drawing. The delete action asks for confirmation and calls CommandsLisp.DeleteQf itself instead
 * of queuing a string. Any exception is caught and reported on the AutoCAD command line instead of
 * reaching the form.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace ZenriTra.Dialogs.Strutturale
{
    public partial class AnpStrutturaleToolsDlg : System.Windows.Forms.Form
    {
        private static bool FirstCommand = false;
        /// <summary>
        /// Number of escape keystrokes sent before each command. At 100 ms per keystroke, every
        /// click blocks the UI thread for about half a second.
        /// </summary>
        private static int nESC = 5;

        #region Constructors

        public AnpStrutturaleToolsDlg()
        {
            InitializeComponent();

            // FirstCommand is static, so constructing a new dialog resets the value shared by
            // every instance.
            FirstCommand = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cancels any running command, then queues the pillar insertion with DoCommandPillar set
        /// so that command can tell it was started from here.
        /// </summary>
        private void DoAddPillar()
        {
            try
            {
                //  flag pilastro e filo fisso
                ZenriTra.Class.Commands.CommandsLisp.DoCommandPillar = false;
                // Both flags are cleared before cancelling, so only the flag set afterwards is
                // true when the new command is queued.
                ZenriTra.Class.Commands.CommandsLisp.DoCommandFiloFisso = false;

                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                for (int i = 0; i < nESC; i++)
                {
                    // Each ESC activates the document and is not echoed. Repeating it nESC times
                    // ends nested prompts of a command that is still waiting for input.
                    doc.SendStringToExecute('\x1b'.ToString(), true, false, false);
                    Thread.Sleep(100);
                }

                // flag pilastro
                ZenriTra.Class.Commands.CommandsLisp.DoCommandPillar = true;
                // The flag must be set before queuing, because the command runs later and reads it
                // only then.
                AnpPromptMng.SendStringToExecute("_ag_pil\n");

                // Focus moves back to the drawing window so the queued command can take input
                // without the user clicking there first.
                AnpPromptMng.SetFocusToActiveDocument();
                AnpUtil.AcSetFocus();
                FirstCommand = false;
            }
            catch
            {
                // The catch-all leaves the flags as they were at the point of failure. For
                // example, both may stay false if the escapes failed.
                AnpPromptMng.WriteMessage("Error during add pillar block.");
            }
        }

        private void Document_CommandCancelled(object sender, Autodesk.AutoCAD.ApplicationServices.CommandEventArgs e)
        {
        }

        private void m_btnAddPillar_Click(object sender, EventArgs e)
        {
            DoAddPillar();
        }

        /// <summary>
        /// Follows the same cancel-and-queue sequence as DoAddPillar but queues the count command
        /// and leaves both flags false.
        /// </summary>
        private void DoCountPillars()
        {
            try
            {
                //  flag pilastro e filo fisso
                ZenriTra.Class.Commands.CommandsLisp.DoCommandPillar = false;
                ZenriTra.Class.Commands.CommandsLisp.DoCommandFiloFisso = false;

                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                for (int i = 0; i < nESC; i++)
                {
                    doc.SendStringToExecute('\x1b'.ToString(), true, false, false);
                    Thread.Sleep(100);
                }

                AnpPromptMng.SendStringToExecute("_ag_np\n");
                AnpPromptMng.SetFocusToActiveDocument();
                AnpUtil.AcSetFocus();
                FirstCommand = false;
            }
            catch 
            {
                AnpPromptMng.WriteMessage("Error during count pillar blocks.");
            }
        }

        private void m_btnCountPillar_Click(object sender, EventArgs e)
        {
            DoCountPillars();
        }

        /// <summary>
        /// Follows the same sequence as DoAddPillar, but sets DoCommandFiloFisso and passes
        /// csOrientation through the shared CommandsLisp.Orientation field.
        /// </summary>
        private void DoAddHardWire(string csOrientation)
        {
            try
            {
                //  flag pilstro e filo fisso
                ZenriTra.Class.Commands.CommandsLisp.DoCommandPillar = false;
                ZenriTra.Class.Commands.CommandsLisp.DoCommandFiloFisso = false;
 
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                for (int i = 0; i < nESC; i++)
                {
                    doc.SendStringToExecute('\x1b'.ToString(), true, false, false);
                    Thread.Sleep(100);
                }

                // flag filo fisso
                ZenriTra.Class.Commands.CommandsLisp.DoCommandFiloFisso = true;
                // Orientation is stored alongside the flag, before queuing, so the command reads
                // the value of the button that was clicked. For example, the NE button leaves "NE"
                // here.
                ZenriTra.Class.Commands.CommandsLisp.Orientation = csOrientation;
                AnpPromptMng.SendStringToExecute("_ag_filofisso\n");

                AnpPromptMng.SetFocusToActiveDocument();
                AnpUtil.AcSetFocus();
                FirstCommand = false;
            }
            catch (Exception)
            {
                AnpPromptMng.WriteMessage("Error during add hard wire block.");
            }
        }

        private void m_btnAddHardWire_Click(object sender, EventArgs e)
        {
            // The unsuffixed hard-wire button passes "SO", while the other three buttons pass
            // their own suffix.
            DoAddHardWire("SO");
        }

        private void m_btnAddHardWireNO_Click(object sender, EventArgs e)
        {
            DoAddHardWire("NO");
        }

        private void m_btnAddHardWireNE_Click(object sender, EventArgs e)
        {
            DoAddHardWire("NE");
        }

        private void m_btnAddHardWireSE_Click(object sender, EventArgs e)
        {
            DoAddHardWire("SE");
        }

        /// <summary>
        /// Cancels any running command and queues the dimensioning command with both flags false.
        /// </summary>
        private void DoQuoteFiloFisso()
        {
            try
            {
                //  flag pilastro e filo fisso
                ZenriTra.Class.Commands.CommandsLisp.DoCommandPillar = false;
                ZenriTra.Class.Commands.CommandsLisp.DoCommandFiloFisso = false;

                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                for (int i = 0; i < nESC; i++)
                {
                    doc.SendStringToExecute('\x1b'.ToString(), true, false, false);
                    Thread.Sleep(100);
                }

                AnpPromptMng.SendStringToExecute("_ag_qf\n");

                AnpPromptMng.SetFocusToActiveDocument();
                AnpUtil.AcSetFocus();
                FirstCommand = false;
            }
            catch
            {
                AnpPromptMng.WriteMessage("Error during Fixed Axis Dimensions.");
            }
        }

        private void m_btnQuoteFiloFisso_Click(object sender, EventArgs e)
        {
            DoQuoteFiloFisso();
        }

        /// <summary>
        /// Cancels any running command and queues the floor warping command with both flags false.
        /// </summary>
        private void DoFloorWarping()
        {
            try
            {
                //  flag pilastro e filo fisso
                ZenriTra.Class.Commands.CommandsLisp.DoCommandPillar = false;
                ZenriTra.Class.Commands.CommandsLisp.DoCommandFiloFisso = false;

                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                for (int i = 0; i < nESC; i++)
                {
                    doc.SendStringToExecute('\x1b'.ToString(), true, false, false);
                    Thread.Sleep(100);
                }

                AnpPromptMng.SendStringToExecute("_ag_sol\n");

                AnpPromptMng.SetFocusToActiveDocument();
                AnpUtil.AcSetFocus();
                FirstCommand = false;
            }
            catch
            {
                AnpPromptMng.WriteMessage("Error during Floor Warping.");
            }
        }

        private void m_btnFloorWarping_Click(object sender, EventArgs e)
        {
            DoFloorWarping();
        }

        /// <summary>
        /// The designer sets this button as the form's CancelButton and hides the control box.
        /// Pressing Esc or clicking it is therefore the only way the shown code closes the palette.
        /// </summary>
        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void m_btnOrditQuota_Click(object sender, EventArgs e)
        {
            // The m_btnOrditQuota button runs the warping variant that also adds annotation.
            DoFloorWarpingAndAnnotation();
        }

        /// <summary>
        /// Follows the same sequence as DoFloorWarping, but queues the annotated variant of the
        /// command.
        /// </summary>
        private void DoFloorWarpingAndAnnotation()
        {
            try
            {
                //  flag pilastro e filo fisso
                ZenriTra.Class.Commands.CommandsLisp.DoCommandPillar = false;
                ZenriTra.Class.Commands.CommandsLisp.DoCommandFiloFisso = false;

                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                for (int i = 0; i < nESC; i++)
                {
                    doc.SendStringToExecute('\x1b'.ToString(), true, false, false);
                    Thread.Sleep(100);
                }

                AnpPromptMng.SendStringToExecute("_ag_sol_ann\n");

                AnpPromptMng.SetFocusToActiveDocument();
                AnpUtil.AcSetFocus();
                FirstCommand = false;
            }
            catch
            {
                AnpPromptMng.WriteMessage("Error during Floor Warping and Annotation.");
            }
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // The button4 control is wired to the deletion of the fixed-axis dimensions.
            DoDeleteQuoteFiloFisso();
        }

        private void DoDeleteQuoteFiloFisso()
        {
            try
            {
                // Answering No returns before any flag or escape is sent, so a running command is
                // left untouched.
                if (MessageBox.Show(Properties.AnpCustomResource.msg_delete_grid_cloumn_line, "Melbelix Project", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                //  flag pilastro e filo fisso
                ZenriTra.Class.Commands.CommandsLisp.DoCommandPillar = false;
                ZenriTra.Class.Commands.CommandsLisp.DoCommandFiloFisso = false;

                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                for (int i = 0; i < nESC; i++)
                {
                    doc.SendStringToExecute('\x1b'.ToString(), true, false, false);
                    Thread.Sleep(100);
                }

                // DeleteQf is called directly instead of being queued as a command string. For
                // this reason focus is not handed back to the document afterwards.
                Class.Commands.CommandsLisp.DeleteQf();

                FirstCommand = false;
            }
            catch
            {
                // Any exception from the confirmation, the escapes or DeleteQf ends up as this
                // single command-line message.
                AnpPromptMng.WriteMessage("Error Deleting Column Grid Lines.");
            }
        }

        #endregion
   }


}
