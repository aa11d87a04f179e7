/*
 * A WPF user control serves as a right-hand CAD command palette. It has three groups of tab-like
 * text links, and each group shows one of its panels while collapsing the rest. Buttons inside the
 * panels carry Tag strings that a shared handler per panel maps to static AnCadMenuController
 * commands or to Program.PromptMng calls; a tag with no match does nothing. The layer combo box
 * stays empty until InitializeControls is called after construction. After that, every selection
 * in it, including the ones InitializeControls makes itself, is pushed back to Program.LayerMng as
 * the current layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnPaletteDrawRight.xaml
    /// </summary>
    public partial class AnPaletteDrawRight : UserControl
    {
        /// <summary>
        /// Layer list from the layer manager, used as the combo box's ItemsSource, so the combo
        /// shows these AnLayer objects directly. It is null until InitializeControls runs.
        /// </summary>
        List<AnLayer> m_cLayers;
        
        public AnPaletteDrawRight()
        {
            InitializeComponent();
        }

        public void InitializeControls()
        {
            // The out parameter replaces any list from an earlier call, and the combo is then
            // rebound to the new list.
            Program.LayerMng.GetLayers(out m_cLayers);
            m_cmbLayers.ItemsSource = m_cLayers;
            // Selects the first layer flagged IsCorrente and stops looking. For layers [A,
            // B(current), C] the index becomes 1. Setting SelectedIndex raises SelectionChanged,
            // so SetCurrentLayer is then called with B's Id.
            for (int nIdx = 0; nIdx < m_cLayers.Count; nIdx++)
            {
                AnLayer cLayer = (AnLayer)m_cLayers[nIdx];

                if(cLayer.IsCorrente == true)
                {
                    m_cmbLayers.SelectedIndex = nIdx;
                    break;
                }
            }

            // Fallback for when no layer is flagged current: the first layer is selected, and
            // through the selection handler it becomes current. With an empty list nothing is
            // selected and the layer manager is not called.
            if(m_cLayers.Count > 0) 
            {
                if (m_cmbLayers.SelectedIndex == -1)
                    m_cmbLayers.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shared MouseDown handler for the Draw, Insert and Edit links. The link's Tag picks which
        /// panel to show. The group is reset before the sender check, so a sender that is not a
        /// TextBlock leaves all three panels collapsed. A null Tag matches no branch and also
        /// leaves everything collapsed. A Tag that is not a string makes the cast throw.
        /// </summary>
        private void m_linkDraw_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DisablePanelsDraw();
            TextBlock linkTxt = sender as TextBlock;

            if (linkTxt == null)
                return;

            string sTag = (string)(linkTxt.Tag);
            if(sTag == "Draw")
            {
                m_pnlDraw.Visibility = Visibility.Visible;
                // A border of 1 marks the active link; DisablePanelsDraw set all three to 0 just
                // before, so only this one is highlighted.
                m_linkDraw.BorderThickness = new Thickness(1.0);
            }
            else if(sTag == "Insert")
            {
                m_pnlInsert.Visibility = Visibility.Visible;
                m_linkInsert.BorderThickness = new Thickness(1.0);
            }
            else if (sTag == "Edit")
            {
                m_pnlEdit.Visibility = Visibility.Visible;
                m_linkEdit.BorderThickness = new Thickness(1.0);
            }
        }

        /// <summary>
        /// Resets the Draw/Insert/Edit group to nothing shown and nothing highlighted. The
        /// MouseDown handler relies on this running first so that two panels of the group are never
        /// visible together.
        /// </summary>
        private void DisablePanelsDraw()
        {
            m_pnlDraw.Visibility = Visibility.Collapsed;
            m_pnlInsert.Visibility = Visibility.Collapsed;
            m_pnlEdit.Visibility = Visibility.Collapsed;
            m_linkDraw.BorderThickness = new Thickness(0.0);
            m_linkInsert.BorderThickness = new Thickness(0.0);
            m_linkEdit.BorderThickness = new Thickness(0.0);
        }

        /// <summary>
        /// Same show-one-panel pattern for the Modify/Format pair: reset via DisablePanelsModify,
        /// then show the panel and highlight the link named by the Tag.
        /// </summary>
        private void m_linkModify_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DisablePanelsModify();
            TextBlock linkTxt = sender as TextBlock;

            if (linkTxt == null)
                return;

            string sTag = (string)(linkTxt.Tag);
            if(sTag == "Modify")
            {
                m_pnlModify.Visibility = Visibility.Visible;
                m_linkModify.BorderThickness = new Thickness(1.0);
            }
            else if (sTag == "Format")
            {
                m_pnlFormat.Visibility = Visibility.Visible;
                m_linkFormat.BorderThickness = new Thickness(1.0);
            }
        }
        /// <summary>
        /// Collapses both panels and clears both link borders of the Modify/Format group. It does
        /// not touch the other two groups.
        /// </summary>
        private void DisablePanelsModify()
        {
            m_pnlModify.Visibility = Visibility.Collapsed;
            m_pnlFormat.Visibility = Visibility.Collapsed;
            m_linkModify.BorderThickness = new Thickness(0.0);
            m_linkFormat.BorderThickness = new Thickness(0.0);
        }

        /// <summary>
        /// Same pattern for the Tools/View/Quote group. Each group is reset independently, so one
        /// panel per group can be open at a time.
        /// </summary>
        private void m_linkTools_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DisablePanelsTools();
            TextBlock linkTxt = sender as TextBlock;

            if (linkTxt == null)
                return;

            string sTag = (string)(linkTxt.Tag);
            if(sTag == "Tools")
            {
                m_pnlTools.Visibility = Visibility.Visible;
                m_linkTools.BorderThickness = new Thickness(1.0);
            }
            else if (sTag == "View")
            {
                m_pnlView.Visibility = Visibility.Visible;
                m_linkView.BorderThickness = new Thickness(1.0);
            }
            else if (sTag == "Quote")
            {
                m_pnlQuote.Visibility = Visibility.Visible;
                m_linkQuote.BorderThickness = new Thickness(1.0);
            }
        }
        /// <summary>
        /// Clears only the Tools/View/Quote panels and link borders.
        /// </summary>
        private void DisablePanelsTools()
        {
            m_pnlTools.Visibility = Visibility.Collapsed;
            m_pnlView.Visibility = Visibility.Collapsed;
            m_pnlQuote.Visibility = Visibility.Collapsed;
            m_linkTools.BorderThickness = new Thickness(0.0);
            m_linkView.BorderThickness = new Thickness(0.0);
            m_linkQuote.BorderThickness = new Thickness(0.0);
        }

        /// <summary>
        /// The single-purpose drawing buttons each start one command directly, with no Tag lookup.
        /// </summary>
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

        private void m_btnPoint_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DrawPoint();
        }

        /// <summary>
        /// Dispatches the remaining drawing buttons by Tag: Hatch, Multiline or Text. Any other tag
        /// is ignored.
        /// </summary>
        private void m_btnDraw_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            string sTag = (string)(btn.Tag);
            if(sTag == "Hatch")
            {
                AnCadMenuController.DrawHatch();
            }
            else if (sTag == "Multiline")
            {
                AnCadMenuController.DrawMultiline();
            }
            else if (sTag == "Text")
            {
                AnCadMenuController.DrawText();
            }
        }

        /// <summary>
        /// View commands are split between two targets. ZoomExtents, ZoomWin, Redraw and Regen go
        /// to Program.PromptMng, while the other zoom modes go to AnCadMenuController.
        /// </summary>
        private void m_btnZoom_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            string sTag = (string)(btn.Tag);
            if(sTag == "ZoomExt")
            {
                Program.PromptMng.ZoomExtents();
            }
            else if (sTag == "ZoomWin")
            {
                // ZoomWin and ZoomSel below are called with fixed zero arguments; nothing from the
                // button is passed through.
                Program.PromptMng.ZoomWin(0, 0, 0, 0);
            }
            else if (sTag == "ZoomRT")
            {
                AnCadMenuController.ZoomRT();
            }
            else if (sTag == "ZoomSel")
            {
                AnCadMenuController.ZoomSel(0, 0, 0);
            }
            else if (sTag == "ZoomPrev")
            {
                AnCadMenuController.ZoomPrev();
            }
            else if (sTag == "ZoomIn")
            {
                AnCadMenuController.ZoomIn();
            }
            else if (sTag == "ZoomOut")
            {
                AnCadMenuController.ZoomOut();
            }
            else if (sTag == "Redraw")
            {
                Program.PromptMng.Redraw();
            }
            else if (sTag == "Regen")
            {
                Program.PromptMng.Regen();
            }
        }

        /// <summary>
        /// Clipboard, selection and undo commands for the Modify panel.
        /// </summary>
        private void m_btnModify_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            string sTag = (string)(btn.Tag);
            if(sTag == "Undo")
            {
                AnCadMenuController.Undo();
            }
            else if (sTag == "Redo")
            {
                AnCadMenuController.Redo();
            }
            else if (sTag == "SelAll")
            {
                AnCadMenuController.SelAll();
            }
            else if (sTag == "UnSelAll")
            {
                AnCadMenuController.UnSelAll();
            }
            else if (sTag == "Cut")
            {
                AnCadMenuController.Cut();
            }
            else if (sTag == "Copy")
            {
                AnCadMenuController.Copy();
            }
            else if (sTag == "Paste")
            {
                AnCadMenuController.Paste();
            }
            else if (sTag == "Delete")
            {
                // The "Delete" tag here runs DeleteSelEntities, while the same tag in m_btnEdit
                // runs EditErase. The meaning of a tag therefore depends on which handler the
                // button is wired to, not on the string alone. "Copy" likewise maps to Copy here
                // and to EditCopy there.
                AnCadMenuController.DeleteSelEntities();
            }
        }

        /// <summary>
        /// Opens the style and property commands of the Format panel; each of the eight tags maps
        /// to one controller call.
        /// </summary>
        private void m_btnFormat_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            string sTag = (string)(btn.Tag);
            if(sTag == "Layers")
            {
                AnCadMenuController.Layers();
            }
            else if (sTag == "Color")
            {
                AnCadMenuController.Color();
            }
            else if (sTag == "LineType")
            {
                AnCadMenuController.LineType();
            }
            else if (sTag == "TextStyle")
            {
                AnCadMenuController.TextStyle();
            }
            else if (sTag == "PntStyle")
            {
                AnCadMenuController.PntStyle();
            }
            else if (sTag == "LineW")
            {
                AnCadMenuController.LineWeight();
            }
            else if (sTag == "DimStyle")
            {
                AnCadMenuController.DimStyle();
            }
            else if (sTag == "MLineStyle")
            {
                AnCadMenuController.MLineStyle();
            }
        }

        /// <summary>
        /// Handles the tags of the Insert panel (Block, Image, Images, Layout), whatever its name
        /// suggests.
        /// </summary>
        private void m_btnZoom_Insert(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            string sTag = (string)(btn.Tag);
            if(sTag == "Block")
            {
                AnCadMenuController.InsertBlock();
            }
            else if (sTag == "Image")
            {
                AnCadMenuController.InsertImage();
            }
            else if (sTag == "Images")
            {
                AnCadMenuController.ImagesMng();
            }
            else if (sTag == "Layout")
            {
                AnCadMenuController.InsertLayout();
            }
        }

        /// <summary>
        /// Geometry editing commands of the Edit panel. Its "Delete" and "Copy" tags run EditErase
        /// and EditCopy, which differ from the Modify panel's handlers for the same strings.
        /// </summary>
        private void m_btnEdit(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            string sTag = (string)(btn.Tag);
            if(sTag == "Move")
            {
                AnCadMenuController.Move();
            }
            else if (sTag == "Rotate")
            {
                AnCadMenuController.Rotate();
            }
            else if (sTag == "Scale")
            {
                AnCadMenuController.Scale();
            }
            else if (sTag == "Explode")
            {
                AnCadMenuController.Explode();
            }
            else if (sTag == "Join")
            {
                AnCadMenuController.Join();
            }
            else if (sTag == "Trim")
            {
                AnCadMenuController.Trim();
            }
            else if (sTag == "Offset")
            {
                AnCadMenuController.Offset();
            }
            else if (sTag == "Property")
            {
                AnCadMenuController.Property();
            }
            else if (sTag == "Delete")
            {
                AnCadMenuController.EditErase();
            }
            else if (sTag == "Copy")
            {
                AnCadMenuController.EditCopy();
            }
            else if (sTag == "BlockDef")
            {
                AnCadMenuController.BlockDef();
            }
        }

        /// <summary>
        /// The Tools panel mixes targets: ScaleImage and OrientaImage go to Program.PromptMng, and
        /// the other tags go to AnCadMenuController.
        /// </summary>
        private void m_btnTools_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            string sTag = (string)(btn.Tag);
            if(sTag == "Dist")
            {
                AnCadMenuController.Dist();
            }
            else if (sTag == "Area")
            {
                AnCadMenuController.Area();
            }
            else if (sTag == "Rasterize")
            {
                AnCadMenuController.Rasterize();
            }
            else if (sTag == "Options")
            {
                AnCadMenuController.Options();
            }
            else if (sTag == "ScaleImage")
            {
                Program.PromptMng.ScaleImage();
            }
            else if (sTag == "OrientaImage")
            {
                Program.PromptMng.OrientaImage();
            }
            else if (sTag == "Ecw")
            {
                AnCadMenuController.InsertEcw();
            }
        }

        /// <summary>
        /// Dimension commands of the Quote panel, with one controller call per tag.
        /// </summary>
        private void m_btnQuote_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            string sTag = (string)(btn.Tag);
            if(sTag == "DimLinear")
            {
                AnCadMenuController.DimLinear();
            }
            else if (sTag == "DimAli")
            {
                AnCadMenuController.DimAli();
            }
            else if (sTag == "DimAngle")
            {
                AnCadMenuController.DimAngle();
            }
            else if (sTag == "DimCoord")
            {
                AnCadMenuController.DimCoord();
            }
            else if (sTag == "DimRad")
            {
                AnCadMenuController.DimRad();
            }
            else if (sTag == "DimDia")
            {
                AnCadMenuController.DimDia();
            }
        }
        
        /// <summary>
        /// Runs on user picks and also whenever InitializeControls sets SelectedIndex, so
        /// initialisation itself re-applies the current layer. A cleared selection gives a null
        /// item and is ignored, which leaves the layer manager unchanged.
        /// </summary>
        private void m_cmbLayers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AnLayer cLayer = m_cmbLayers.SelectedItem as AnLayer;
            if (cLayer == null)
                return;

            // The layer's Id is explicitly cast to int before it is passed as the layer to make
            // current.
            Program.LayerMng.SetCurrentLayer((int)cLayer.Id);
        }
    }
}
