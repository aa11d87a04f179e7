/*
 * Loads a price list from an XML file and shows it two ways: as a tree in TarTreeList, and as a
 * flat, searchable grid of the items whose Voice is non-zero. A split panel shows only one of the
 * two views at a time, and CreateOrActivateSearch switches between them by resizing its columns.
 * Clicking in either view fills the price label and the description box through ShowDetail. The
 * add button raises AddVoice with the chosen item so a host can act on it. LoadArchive must
 * succeed before searching or adding, since every view reads the Tariffario list it builds.
 */
using AnTakeOffData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using DevExpress.XtraTreeList.Nodes;

namespace ANTarTreeCtrl
{
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public partial class ANTarModule : UserControl
    {
        /// <summary>
        /// All entries read by LoadArchive; both the tree and the search grid are bound to this
        /// list.
        /// </summary>
        List<TarVoice> Tariffario;

        public string LastError { get; set; }
        /// <summary>
        /// Set to true only at the very end of a load with no errors.
        /// </summary>
        public bool Loaded { get; private set; } = false;

        /// <summary>
        /// Raised by the add button with the selected tree item, or with the focused grid row when
        /// search mode is showing.
        /// </summary>
        public event EventHandler<TarVoiceEventArgs> AddVoice;

        public ANTarModule()
        {
            InitializeComponent();
            Loaded = false;
            InitIcons();
            BtnAdd.Visible = false;
            // Starts in tree mode: the tree column is set to 100%, the grid column to 0%, and the
            // grid is hidden.
            CreateOrActivateSearch(bShow: false, bToggle: false);
        }
        private void InitIcons() 
        {
            // The image is taken from Properties.Resource, not from Properties.Resources, which
            // BtnSearch uses.
            var obj = Properties.Resource.ResourceManager.GetObject("add");
            var list = new ImageList();
            list.Images.Add("key1", obj as System.Drawing.Image);
            BtnAdd.ImageList = list;
            BtnAdd.ImageIndex = 0;
        }
        
        public bool LoadArchive(string dataFileName)
        {
            try
            {
                // Loaded is false during the load, and stays false if any step below throws.
                Loaded = false;
                string strTable = "TarCap";
                if (Tariffario != null)
                {
                    Tariffario.Clear();
                    
                }
                this.Tariffario = new List<TarVoice>();

                // create a data table 
                System.Data.DataSet oBDS = new System.Data.DataSet();
                oBDS.ReadXml(dataFileName);
                
                // Each row of the TarCap table becomes one TarVoice. ID and IDPAR are cast to
                // string before they are converted, and Price is parsed with the invariant
                // culture, so "12.50" gives 12.5 on any system locale.
                foreach (DataRow r in oBDS.Tables[strTable].Rows)
                {
                    this.Tariffario.Add(new TarVoice
                    {
                        ID = Convert.ToInt32((string)r["ID"]),
                        ParentID = Convert.ToInt32((string)r["IDPAR"]),
                        Voice = Convert.ToInt32(r["Voice"]),
                        Code = (string)r["Code"],
                        Descr = (string)r["Descr"],
                        UM = (string)r["UM"],
                        Price = Double.Parse((string)r["Price"], System.Globalization.CultureInfo.InvariantCulture)
                    });
                }
                
                TarTreeList.DataSource = this.Tariffario;

                // Columns are hidden by position, so these indexes depend on the order of
                // TarVoice's bound properties.
                TarTreeList.Columns[2].Visible = false; // VOICE
                TarTreeList.Columns[3].Visible = false; // CODE
                TarTreeList.Columns["Selected"].Visible = false;

                // The search grid starts out showing every item whose Voice is non-zero, the same
                // set that GridSearch_KeyDown shows when the search box is empty.
                var filteredlNodes = Tariffario.Where(num => num.Voice != 0);
                TarSearchGridControl.DataSource = filteredlNodes;

                TarSearchGridView.Columns[0].Visible = false; // ID
                TarSearchGridView.Columns[1].Visible = false; // ParentID
                TarSearchGridView.Columns[4].Visible = false; // Code
                TarSearchGridView.Columns[5].Visible = false; // Selected
                
                Loaded = true;
                return true;
            }
            catch (System.Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }
        private void TarTreeList_Click(object sender, EventArgs e)
        {
            ShowTreeListNodeInfo();
        }
        private void ShowTreeListNodeInfo()
        {
            var list = TarTreeList.Selection;
            // Nothing is shown unless exactly one node is selected.
            if (list.Count == 1)
            {
                var node = list[0];
                var item = (TarTreeList.GetDataRecordByNode(node)) as TarVoice;
                ShowDetail(item);
            }
        }
        private void BtnAdd_Click(object sender, EventArgs e)
        {
            // Nothing happens unless a handler is attached to AddVoice.
            if (AddVoice != null)
            {
                if (TarTreeList.Visible) // there's a treelist open
                {

                    var list = TarTreeList.Selection;
                    // With zero nodes selected, or several, the click is ignored.
                    if (list.Count == 1)
                    {
                        var node = list[0];
                        var item = (TarTreeList.GetDataRecordByNode(node)) as TarVoice;
                        var args = new TarVoiceEventArgs();
                        args.Item = item;
                        AddVoice(this, args);
                        return;
                    }
                }
                else
                {
                    TarVoice item = TarSearchGridView.GetFocusedRow() as TarVoice;
                    if (item == null)
                    {
                        return;
                    }
                    var args = new TarVoiceEventArgs();
                    args.Item = item;
                    AddVoice(this, args);
                    // After a grid item is added, the tree node with the same Code is focused and
                    // scrolled into view, so the tree is ready when the user switches back to it.
                    TreeListNode focusedNode = TarTreeList.FindNodeByFieldValue("Code", item.Code);
                    TarTreeList.FocusedNode = focusedNode;
                    TarTreeList.MakeNodeVisible(TarTreeList.FocusedNode);
                }
                
            }
        }
        
        private void BtnSearch_Click(object sender, EventArgs e)
        {
            // invert
            CreateOrActivateSearch(bShow: false, bToggle: true);
        }
        /// <summary>
        /// bShow picks the view directly; when bToggle is true, bShow is ignored and the view is
        /// the opposite of whichever one is visible now.
        /// </summary>
        private void CreateOrActivateSearch(bool bShow, bool bToggle = false)
        {
            // when invert
            var bShowValue = bShow;
            if (bToggle == true)
            {
                bShowValue = !TarSearchGridControl.Visible;
            }

            if (bShowValue == true)
            {
                var columnStyle = new ColumnStyle();
                columnStyle.SizeType = SizeType.Percent;
                columnStyle.Width = 0;

                // The widths are set by replacing the whole ColumnStyle, so the hidden column
                // takes 0% and the visible one takes 100%.
                this.tableLayoutPanel2.ColumnStyles[0] = columnStyle;

                var columnStyle2 = new ColumnStyle();
                columnStyle2.SizeType = SizeType.Percent;
                columnStyle2.Width = 100;
                this.tableLayoutPanel2.ColumnStyles[1] = columnStyle2;

                TarTreeList.Visible = false;
                TarSearchGridControl.Visible = true;

                // The focus goes to the search box so the user can start typing at once.
                GridSearch.Focus();

                var item = TarSearchGridView.GetFocusedRow() as TarVoice;
                ShowDetail(item);
                return;
            }
            var columnStyle3 = new ColumnStyle();
            columnStyle3.SizeType = SizeType.Percent;
            columnStyle3.Width = 0;
            this.tableLayoutPanel2.ColumnStyles[1] = columnStyle3;

            ColumnStyle columnStyle4 = new ColumnStyle();
            columnStyle4.SizeType = SizeType.Percent;
            columnStyle4.Width = 100;
            this.tableLayoutPanel2.ColumnStyles[0] = columnStyle4;

            TarSearchGridControl.Visible = false;
            TarTreeList.Visible = true;

            ShowTreeListNodeInfo();
        }
        private void TarSearchGridView_Click(object sender, EventArgs e)
        {
            TarVoice item = TarSearchGridView.GetFocusedRow() as TarVoice;
            ShowDetail(item);
        }
        private void ShowDetail(TarVoice cMovItem)
        {
            if (cMovItem != null)
            {
                // Price.ToString uses the current culture. A zero price prints as "0" and is left
                // out, so Code "A1", price 12.5 and UM "m2" give "A1   € 12.5 m2", while a zero
                // price gives "A1 m2".
                string csPrice = cMovItem.Price.ToString();
                if (csPrice != "0")
                {
                    m_cArtPrice.Text = cMovItem.Code + "   € " + csPrice;
                }
                else
                {
                    m_cArtPrice.Text = cMovItem.Code;
                }
                m_cArtPrice.Text += " " + cMovItem.UM;
                m_cDescr.Text = cMovItem.Descr;
                // The add button is shown only for items whose Voice is non-zero, the same items
                // the search grid lists.
                if (cMovItem.Voice != 0)
                {
                    BtnAdd.Visible = true;
                } 
                else
                {
                    BtnAdd.Visible = false;
                }
            }
        }
        private void GridSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                // Marks the Enter key as handled, so it is not passed on as a key press.
                e.SuppressKeyPress = true;
                string csText = GridSearch.Text;
                if (string.IsNullOrEmpty(csText)) // show all
                {
                    var list = Tariffario.Where(num => num.Voice != 0);
                    TarSearchGridControl.DataSource = list;
                    return;
                }
                // The text is split on single spaces. Two spaces in a row give an empty token, and
                // since every string contains the empty string, that token filters nothing out.
                var aToken= csText.Split(new char[] { ' ' });
                if (aToken.Length == 0)
                {
                    return;
                }
                IEnumerable<TarVoice> query = null;
                
                foreach (var csTok in aToken)
                {
                    if(query == null) {
                        query = Tariffario;
                    }
                    // Each token adds another Where, so an item must contain every token in its
                    // Descr. Contains compares case-sensitively, so "Muro" does not match "muro".
                    query = query.Where(reco => reco.Descr.Contains(csTok) && reco.Voice != 0);
                }
                TarSearchGridControl.DataSource = query;
            }
        }
        private void TarSearchGridView_DoubleClick(object sender, EventArgs e)
        {
            TarVoice item = TarSearchGridView.GetFocusedRow() as TarVoice;
            if (item == null)
            {
                return;
            }
            // The tree node whose Code matches is focused, and then the view switches back to tree
            // mode.
            TreeListNode focusedNode = TarTreeList.FindNodeByFieldValue("Code", item.Code);
            TarTreeList.FocusedNode = focusedNode;
            CreateOrActivateSearch(bShow: false, bToggle: false);
        }
    }
}
