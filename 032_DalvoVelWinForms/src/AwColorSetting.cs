/*
 * Provides a dialog for choosing and editing NDVI color schemes, where each scheme is a list of
 * NDVIIndexColor entries that map an index range to a color. Four built-in schemes are filled into
 * fixed slots at construction and registered by name in m_SchemeArray, alongside a null "Bands"
 * entry. Selecting a scheme in the combo box copies its entries into curent_color_list and shows
 * them as colored rows in listView1. The add, update and remove handlers edit curent_color_list
 * and the selected scheme's list together and keep the rows in the same order, since several steps
 * match entries by position. When a profile path is set, OnLoad reads schemes from that XML file
 * and restores the last chosen name from the registry, and OK writes both back.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
namespace DalvoVel.WinForms
{
    public class AwColorSetting : Form
    {
        /// <summary>
        /// Holds the state of the refresh check box, captured each time the scheme selection
        /// changes.
        /// </summary>
        private bool m_bRefreshNdviMap;
        
        /// <summary>
        /// Caps the number of scheme slots and matches the length of index_color_list;
        /// buttonAddScheme_Click and FindFreeSlot both stop at this bound.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public const int color_list_max_count = 10;
        
        /// <summary>
        /// Number of registered schemes. The constructor leaves it at 4 because the "Bands" entry
        /// is not counted there, while LoadXmlSettings does count "Bands" when it adds it.
        /// </summary>
        private int color_list_count;
        
        /// <summary>
        /// Path of the XML settings file that OnLoad reads from and buttonOk_Click writes to; when
        /// empty, neither happens.
        /// </summary>
        private string m_csCurProfileSetting;
        
        /// <summary>
        /// When true, the scheme selection handler is allowed to run while the constructor is still
        /// loading, so the first scheme fills the list view at once.
        /// </summary>
        private bool m_bSilent;
        
        /// <summary>
        /// Band count chosen when OK is pressed with "Bands" selected.
        /// </summary>
        private int m_nBand;
        
        /// <summary>
        /// True while the "Bands" entry is the selected scheme, which has no color entries.
        /// </summary>
        private bool m_bBand;
        
        /// <summary>
        /// True only during the constructor; it suppresses the selection handler unless m_bSilent
        /// is set.
        /// </summary>
        private bool m_bLoading;
        
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.Button buttonOk;
        
        private System.Windows.Forms.Button buttonCancel;
        
        private System.Windows.Forms.Button buttonRemoveScheme;
        
        private System.Windows.Forms.Label label5;
        
        private System.Windows.Forms.CheckBox checkBoxRefreshNdviMap;
        
        private System.Windows.Forms.ComboBox comboBoxNdviScheme;
        
        private System.Windows.Forms.Button buttonAddScheme;
        
        private System.Windows.Forms.Button buttonRemoveIndex;
        
        private System.Windows.Forms.ListView listView1;
        
        private System.Windows.Forms.Button buttonAddIndex;
        
        private System.Windows.Forms.Label label3;
        
        private System.Windows.Forms.Label label2;
        
        private System.Windows.Forms.NumericUpDown numericUpDownTo;
        
        private System.Windows.Forms.NumericUpDown numericUpDownFrom;
        
        private System.Windows.Forms.Label label1;
        
        private System.Windows.Forms.Button buttonSetColor;
        
        private System.Windows.Forms.ColorDialog colorDialog1;
        
        private System.Windows.Forms.Button m_btnSaveSetting;
        
        private System.Windows.Forms.Button m_btnLoadSetting;
        
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        
        /// <summary>
        /// Path of the XML settings file; it must be set before the form loads for OnLoad to read
        /// it.
        /// </summary>
        public string ProfileSetting
        {
            get
            {
                return m_csCurProfileSetting;
            }
            set
            {
                m_csCurProfileSetting = value;
            }
        }
        
        /// <summary>
        /// Set only by buttonOk_Click: the value from the band dialog, or 5 when that dialog is not
        /// confirmed.
        /// </summary>
        public int NBand
        {
            get
            {
                return m_nBand;
            }
            set
            {
                m_nBand = value;
            }
        }
        
        /// <summary>
        /// Updated by the scheme selection handler and reset to false by the constructor.
        /// </summary>
        public bool IsBand
        {
            get
            {
                return m_bBand;
            }
            set
            {
                m_bBand = value;
            }
        }
        
        /// <summary>
        /// Set from the constructor argument before InitializeComponent, so it is in place before
        /// the first selection event can fire.
        /// </summary>
        public bool BSilent
        {
            get
            {
                return m_bSilent;
            }
            set
            {
                m_bSilent = value;
            }
        }
        
        /// <summary>
        /// Maps each scheme name, exactly as shown in the combo box, to its entry list; "Bands"
        /// maps to null, so every writer checks for null before adding or removing entries.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="NDVI")]
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<NDVIIndexColor>> m_SchemeArray = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<NDVIIndexColor>>();
        
        /// <summary>
        /// Backing lists for the schemes. Slots 0 to 3 hold the built-in or first loaded schemes,
        /// and FindFreeSlot hands out slots from 5 upward for added schemes.
        /// </summary>
        private System.Collections.Generic.List<NDVIIndexColor>[] index_color_list = new System.Collections.Generic.List<NDVIIndexColor>[10];
        
        /// <summary>
        /// Working copy of the selected scheme's entries. Its order matches the list view rows, and
        /// matches the scheme's own list, which the update and remove handlers rely on when they
        /// use one index for both.
        /// </summary>
        public System.Collections.Generic.List<NDVIIndexColor> curent_color_list = new System.Collections.Generic.List<NDVIIndexColor>();
        
        /// <summary>
        /// Builds the form, fills slots 0 to 3 with the built-in schemes and registers them under
        /// the designer's first four combo item texts, then appends "Bands" as item 4.
        /// </summary>
        public AwColorSetting(bool bSilent)
        {
            this.BSilent = bSilent;
            this.InitializeComponent();
            m_bLoading = true;
            index_color_list[0] = new List<NDVIIndexColor>();
            PopulateDefaultColorList(0);
            color_list_count++;
            index_color_list[1] = new List<NDVIIndexColor>();
            PopulateDefaultColorList(1);
            color_list_count++;
            index_color_list[2] = new List<NDVIIndexColor>();
            PopulateDefaultColorList(2);
            color_list_count++;
            index_color_list[3] = new List<NDVIIndexColor>();
            PopulateDefaultColorList(3);
            color_list_count++;
            // Keys are read from the combo items so that later lookups through
            // SelectedItem.ToString() find the same list objects that the index_color_list slots
            // hold.
            m_SchemeArray.Add(comboBoxNdviScheme.GetItemText(comboBoxNdviScheme.Items[0]), index_color_list[0]);
            m_SchemeArray.Add(comboBoxNdviScheme.GetItemText(comboBoxNdviScheme.Items[1]), index_color_list[1]);
            m_SchemeArray.Add(comboBoxNdviScheme.GetItemText(comboBoxNdviScheme.Items[2]), index_color_list[2]);
            m_SchemeArray.Add(comboBoxNdviScheme.GetItemText(comboBoxNdviScheme.Items[3]), index_color_list[3]);
            // "Bands" must sit at combo index 4, because buttonOk_Click and the selection handler
            // recognize it by position and not by name.
            m_SchemeArray.Add("Bands", null);
            comboBoxNdviScheme.Items.Add("Bands");
            // Selecting here fires the selection handler. While m_bLoading is true it returns
            // early unless the form is silent, so a non-silent form starts with an empty list view
            // until a later selection.
            comboBoxNdviScheme.SelectedItem = comboBoxNdviScheme.Items[0];
            m_bLoading = false;
            this.IsBand = false;
        }
        
        /// <summary>
        /// Clears slot indx and refills it with the fixed color table of one built-in scheme; any
        /// other index leaves the slot empty. Callers must have created the slot list first.
        /// Entries are appended in the order written, so that order becomes the row order in the
        /// list view.
        /// </summary>
        private void PopulateDefaultColorList(int indx)
        {
            index_color_list[indx].Clear();
            switch (indx)
            {
                case 0:
                    {
                        #region DeepNDVIeng
                        // Ranges run from high to low values, and each "to" sits 0.01 below the
                        // "from" of the entry above it; for example 0.90 to 0.94 is followed by
                        // 0.95 to 1.
                        AddNDVIIndex(Color.FromArgb(0, 51, 0), 0.95, 1, indx);
                        AddNDVIIndex(Color.FromArgb(0, 70, 0), 0.90, 0.94, indx);
                        AddNDVIIndex(Color.FromArgb(0, 82, 0), 0.85, 0.89, indx);
                        AddNDVIIndex(Color.FromArgb(23, 97, 0), 0.80, 0.84, indx);
                        AddNDVIIndex(Color.FromArgb(45, 112, 0), 0.75, 0.79, indx);

                        AddNDVIIndex(Color.FromArgb(68, 129, 0), 0.70, 0.74, indx);
                        AddNDVIIndex(Color.FromArgb(91, 143, 0), 0.65, 0.69, indx);
                        AddNDVIIndex(Color.FromArgb(115, 159, 0), 0.60, 0.64, indx);
                        AddNDVIIndex(Color.FromArgb(139, 174, 0), 0.55, 0.59, indx);
                        AddNDVIIndex(Color.FromArgb(162, 192, 0), 0.50, 0.54, indx);

                        AddNDVIIndex(Color.FromArgb(185, 207, 0), 0.45, 0.49, indx);
                        AddNDVIIndex(Color.FromArgb(208, 222, 0), 0.40, 0.44, indx);
                        AddNDVIIndex(Color.FromArgb(229, 238, 1), 0.35, 0.39, indx);
                        AddNDVIIndex(Color.FromArgb(244, 244, 0), 0.30, 0.34, indx);
                        AddNDVIIndex(Color.FromArgb(255, 255, 72), 0.25, 0.29, indx);

                        AddNDVIIndex(Color.FromArgb(202, 202, 0), 0.17, 0.24, indx);
                        AddNDVIIndex(Color.FromArgb(200, 150, 0), 0.08, 0.16, indx);
                        AddNDVIIndex(Color.FromArgb(170, 115, 0), 0.00, 0.07, indx);
                        AddNDVIIndex(Color.FromArgb(128, 86, 0), -0.09, -0.01, indx);
                        AddNDVIIndex(Color.FromArgb(116, 51, 3), -0.19, -0.10, indx);

                        AddNDVIIndex(Color.FromArgb(110, 35, 0), -0.29, -0.20, indx);
                        AddNDVIIndex(Color.FromArgb(110, 15, 18), -0.39, -0.30, indx);
                        AddNDVIIndex(Color.FromArgb(89, 0, 0), -0.49, -0.40, indx);
                        AddNDVIIndex(Color.FromArgb(77, 32, 45), -0.59, -0.50, indx);
                        AddNDVIIndex(Color.FromArgb(75, 16, 55), -0.69, -0.60, indx);

                        AddNDVIIndex(Color.FromArgb(45, 16, 75), -0.79, -0.70, indx);
                        AddNDVIIndex(Color.FromArgb(31, 13, 62), -0.89, -0.80, indx);
                        AddNDVIIndex(Color.FromArgb(17, 7, 33), -1.00, -0.90, indx);
                        #endregion
                        break;
                    }
                case 1:
                    {
                        #region NASA
                        AddNDVIIndex(Color.FromArgb(140, 190, 255), -1.00, 0.00, indx);
                        AddNDVIIndex(Color.FromArgb(255, 245, 225), 0.01, 0.05, indx);
                        AddNDVIIndex(Color.FromArgb(255, 225, 200), 0.06, 0.10, indx);
                        AddNDVIIndex(Color.FromArgb(245, 201, 140), 0.11, 0.15, indx);
                        AddNDVIIndex(Color.FromArgb(255, 221, 85), 0.16, 0.20, indx);
                        AddNDVIIndex(Color.FromArgb(235, 190, 55), 0.21, 0.25, indx);

                        AddNDVIIndex(Color.FromArgb(250, 255, 180), 0.26, 0.30, indx);
                        AddNDVIIndex(Color.FromArgb(230, 250, 155), 0.31, 0.35, indx);
                        AddNDVIIndex(Color.FromArgb(205, 255, 105), 0.36, 0.40, indx);
                        AddNDVIIndex(Color.FromArgb(175, 240, 90), 0.41, 0.45, indx);
                        AddNDVIIndex(Color.FromArgb(160, 245, 165), 0.46, 0.50, indx);

                        AddNDVIIndex(Color.FromArgb(130, 225, 135), 0.51, 0.55, indx);
                        AddNDVIIndex(Color.FromArgb(120, 200, 120), 0.56, 0.60, indx);
                        AddNDVIIndex(Color.FromArgb(158, 198, 108), 0.61, 0.65, indx);
                        AddNDVIIndex(Color.FromArgb(140, 175, 70), 0.66, 0.70, indx);
                        AddNDVIIndex(Color.FromArgb(70, 185, 40), 0.71, 0.75, indx);

                        AddNDVIIndex(Color.FromArgb(50, 150, 20), 0.76, 0.80, indx);
                        AddNDVIIndex(Color.FromArgb(20, 120, 80), 0.81, 0.85, indx);
                        AddNDVIIndex(Color.FromArgb(30, 80, 00), 0.86, 0.90, indx);
                        AddNDVIIndex(Color.FromArgb(120, 20, 20), 0.91, 1.00, indx);
                        #endregion
                        break;
                    }
                case 2:
                    {
                        #region Mapir
                        AddNDVIIndex(Color.FromArgb(0, 0, 0), -1.00, -0.399, indx);
                        AddNDVIIndex(Color.FromArgb(42, 42, 42), -0.40, -0.699, indx);
                        AddNDVIIndex(Color.FromArgb(82, 82, 82), -0.70, -0.799, indx);
                        AddNDVIIndex(Color.FromArgb(122, 122, 122), -0.80, -0.899, indx);
                        AddNDVIIndex(Color.FromArgb(162, 162, 162), -0.90, -0.999, indx);
                        AddNDVIIndex(Color.FromArgb(164, 29, 41), 0.00, 0.099, indx);
                        AddNDVIIndex(Color.FromArgb(217, 46, 39), 0.10, 0.199, indx);
                        AddNDVIIndex(Color.FromArgb(243, 109, 68), 0.20, 0.299, indx);
                        AddNDVIIndex(Color.FromArgb(250, 174, 97), 0.30, 0.399, indx);
                        AddNDVIIndex(Color.FromArgb(250, 248, 192), 0.40, 0.499, indx);
                        AddNDVIIndex(Color.FromArgb(219, 230, 141), 0.50, 0.599, indx);
                        AddNDVIIndex(Color.FromArgb(168, 210, 106), 0.60, 0.699, indx);
                        AddNDVIIndex(Color.FromArgb(43, 179, 75), 0.70, 0.799, indx);
                        AddNDVIIndex(Color.FromArgb(13, 139, 77), 0.80, 0.899, indx);
                        AddNDVIIndex(Color.FromArgb(18, 104, 57), 0.90, 1.00, indx);
                        #endregion
                        break;
                    }
                case 3:
                    {
                        #region Mapir2
                        AddNDVIIndex(Color.FromArgb(0, 0, 0), -1.00, -0.599, indx);
                        AddNDVIIndex(Color.FromArgb(32, 32, 32), -0.60, -0.699, indx);
                        AddNDVIIndex(Color.FromArgb(62, 62, 62), -0.70, -0.799, indx);
                        AddNDVIIndex(Color.FromArgb(92, 92, 92), -0.80, -0.899, indx);
                        AddNDVIIndex(Color.FromArgb(122, 122, 122), -0.90, 0.00, indx);
                        AddNDVIIndex(Color.FromArgb(152, 152, 152), 0.00, 0.099, indx);
                        AddNDVIIndex(Color.FromArgb(182, 182, 182), 0.10, 0.149, indx);
                        AddNDVIIndex(Color.FromArgb(202, 202, 202), 0.15, 0.199, indx);
                        AddNDVIIndex(Color.FromArgb(152, 152, 152), 0.20, 0.299, indx);
                        AddNDVIIndex(Color.FromArgb(164, 29, 41), 0.30, 0.349, indx);
                        AddNDVIIndex(Color.FromArgb(217, 46, 39), 0.35, 0.399, indx);
                        AddNDVIIndex(Color.FromArgb(243, 109, 68), 0.40, 0.449, indx);
                        AddNDVIIndex(Color.FromArgb(250, 174, 97), 0.45, 0.499, indx);
                        AddNDVIIndex(Color.FromArgb(250, 248, 192), 0.50, 0.549, indx);
                        AddNDVIIndex(Color.FromArgb(219, 230, 141), 0.55, 0.599, indx);
                        AddNDVIIndex(Color.FromArgb(168, 210, 106), 0.60, 0.649, indx);
                        AddNDVIIndex(Color.FromArgb(77, 184, 72), 0.65, 0.699, indx);
                        AddNDVIIndex(Color.FromArgb(43, 179, 75), 0.70, 0.749, indx);
                        AddNDVIIndex(Color.FromArgb(28, 152, 80), 0.75, 0.799, indx);
                        AddNDVIIndex(Color.FromArgb(13, 139, 77), 0.80, 0.849, indx);
                        AddNDVIIndex(Color.FromArgb(18, 104, 57), 0.85, 0.899, indx);
                        AddNDVIIndex(Color.FromArgb(81, 176, 201), 0.90, 1.00, indx);
                        #endregion
                        break;
                    }
            }
        }
        
        /// <summary>
        /// Confirms the dialog. "Bands" at index 4 first asks for a band count, then the schemes
        /// are saved to ProfileSetting when it is set, and the selected scheme name is stored so
        /// that OnLoad can restore it next time.
        /// </summary>
        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            if (this.comboBoxNdviScheme.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a NDVI profile");
                return;
            }
            // Example: picking "Bands" and cancelling the band dialog leaves NBand at 5.
            if (this.comboBoxNdviScheme.SelectedIndex==4)
            {
                AwBandNumber f_number = new AwBandNumber();
                if (f_number.ShowDialog() == DialogResult.OK)
                    this.NBand = f_number.BandsNumber;
                else
                    this.NBand = 5;
            }
            // This save also removes the "Bands" key from m_SchemeArray in memory, because
            // SaveXmlSettings(string) drops it before writing.
            if (!string.IsNullOrEmpty(this.ProfileSetting)) 
            {
                this.SaveXmlSettings(this.ProfileSetting);
            }
            // save to registry last chosen profile
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Melbelix Group\AgroSense");
            // The value is read back by OnLoad under the same key path and name.
            key.SetValue("ProfileNdvi", this.comboBoxNdviScheme.SelectedItem.ToString());
            key.Close();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        
        /// <summary>
        /// Only closes the form. For a form shown with ShowDialog, WinForms then reports Cancel,
        /// and nothing is saved.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        
        /// <summary>
        /// Creates a new named scheme that starts with the entries currently shown. It is allowed
        /// only while color_list_count + 1 &lt; 10; for example, a count of 8 passes and 9 shows
        /// the limit message. The name dialog receives the existing names, and an empty name result
        /// adds nothing.
        /// </summary>
        private void buttonAddScheme_Click(object sender, System.EventArgs e)
        {
            if (this.color_list_count + 1 < color_list_max_count)
            {
                AwSchemeName v_schema_name = new AwSchemeName();
                v_schema_name.items_exist = this.color_list_count + 1;
                v_schema_name.m_SchemeArrayNames = this.m_SchemeArray;
                v_schema_name.ShowDialog(this);
                int v_FreeSlot;
                // The slot is chosen from 5 upward, so the new scheme never shares a built-in
                // slot.
                v_FreeSlot = FindFreeSlot();
                if (!string.IsNullOrEmpty(v_schema_name.scheme_name))
                {
                    this.color_list_count++;
                    if (this.index_color_list[v_FreeSlot] == null)
                    {
                        this.index_color_list[v_FreeSlot] = new System.Collections.Generic.List<NDVIIndexColor>();
                    }
                    // The new slot is filled from curent_color_list, so the new scheme is a copy
                    // of the scheme selected when the button was pressed.
                    this.index_color_list[v_FreeSlot].AddRange(this.curent_color_list);
                    this.m_SchemeArray.Add(v_schema_name.scheme_name, this.index_color_list[v_FreeSlot]);
                    // Selecting the new item fires the selection handler, whose default case
                    // reloads the rows from m_SchemeArray by name.
                    this.comboBoxNdviScheme.SelectedIndex = this.comboBoxNdviScheme.Items.Add(v_schema_name.scheme_name);
                }
                v_schema_name.Dispose();
            }
            else
            {
                MessageBox.Show("No more room for NDVI list!\n Maximum allowed " + color_list_max_count);
                return;
            }
        }
        
        /// <summary>
        /// Deletes the selected scheme. The button is enabled only for indexes above 4, so only
        /// added or loaded extra schemes reach here. Clearing the list before unregistering it
        /// empties its slot, which lets FindFreeSlot hand that slot out again.
        /// </summary>
        private void buttonRemoveScheme_Click(object sender, System.EventArgs e)
        {
            string csSchemeListItem = this.comboBoxNdviScheme.SelectedItem.ToString();
            this.m_SchemeArray[csSchemeListItem].Clear();
            this.m_SchemeArray.Remove(csSchemeListItem);
            this.color_list_count--;
            this.comboBoxNdviScheme.Items.Remove(csSchemeListItem);
            // Selecting index 1 afterwards fires the selection handler, which repopulates the rows
            // from slot 1.
            this.comboBoxNdviScheme.SelectedIndex = 1;
            
        }
        
        /// <summary>
        /// Adds a color range to the selected scheme, or recolors an entry whose range matches
        /// exactly. The range comes from the two spin boxes, which have two decimal places, and the
        /// color comes from the color button's background. A "from" that is not below "to" is
        /// rejected.
        /// </summary>
        private void buttonAddIndex_Click(object sender, System.EventArgs e)
        {
            Color v_SelectedColor = this.buttonSetColor.BackColor;
            double v_IndexFrom = Decimal.ToDouble(this.numericUpDownFrom.Value);
            double v_IndexTo = Decimal.ToDouble(this.numericUpDownTo.Value);
            NDVIIndexColor tempColor = new NDVIIndexColor(v_SelectedColor, v_IndexFrom, v_IndexTo);
            if ((v_IndexFrom == v_IndexTo) || (v_IndexFrom > v_IndexTo))
            {
                MessageBox.Show("Wrong Index Range selected!\nPlease review your settings.");
                return;
            }
            // An exact match on both bounds switches to recoloring instead of adding, so an
            // entry's color can be changed by selecting its row, picking a color and pressing this
            // button.
            if (this.curent_color_list.Exists((System.Predicate<NDVIIndexColor>) delegate (NDVIIndexColor x) {return x.IndexFrom==tempColor.IndexFrom && x.IndexTo==tempColor.IndexTo; }))
            {
                int tempIdx =curent_color_list.FindIndex( (System.Predicate<NDVIIndexColor>) delegate (NDVIIndexColor x){return x.IndexFrom==tempColor.IndexFrom && x.IndexTo==tempColor.IndexTo;});
                this.curent_color_list[tempIdx].ItemColor = tempColor.ItemColor;
                // Finds the row by parsing its text back into numbers. Splitting " [0.1] - [0.2]
                // " on brackets gives five parts, and parts 1 and 3 are the bounds.
                for (int idx = 0; idx < this.listView1.Items.Count; idx++)
                {
                    double tempFrom = 0;
                    double tempTo = 0;
                    bool have_digs = false;
                    System.Text.RegularExpressions.Regex engl = new System.Text.RegularExpressions.Regex(@"[\[\]]");
                    string xxx = this.listView1.Items[idx].Text;
                    string[] arr = engl.Split(xxx);
                    if (arr.Length == 5 && (Double.TryParse(arr[1], out tempFrom) && (Double.TryParse(arr[3], out tempTo))))
                        have_digs = true;
                    
                    
                    if ((have_digs == true) && (this.curent_color_list[tempIdx].IndexFrom==tempFrom && this.curent_color_list[tempIdx].IndexTo==tempTo))
                    {
                        this.listView1.Items[idx].BackColor = this.curent_color_list[tempIdx].ItemColor;
                        string csSchemeListItem = this.comboBoxNdviScheme.SelectedItem.ToString();
                        // Uses the row index as the position in the scheme's list, which holds
                        // only while both share the order kept by the add and remove handlers.
                        this.m_SchemeArray[csSchemeListItem][idx].ItemColor = this.curent_color_list[tempIdx].ItemColor;
                        return;
                    }
                }
                return;
            }
            else if (this.curent_color_list.Exists((System.Predicate<NDVIIndexColor>) delegate (NDVIIndexColor x)
            {
                    return (x.IndexFrom >= tempColor.IndexFrom && x.IndexTo <= tempColor.IndexTo);
            }))
            {
                MessageBox.Show("Range overlaps with enother index!\nPlease review your settings.");
                return;
            }

            // Appended to both the working copy and the scheme's list, so both keep the same
            // order; for "Bands" the scheme list is null and only the working copy grows.
            this.curent_color_list.Add(tempColor);
            string tempScheme = this.comboBoxNdviScheme.SelectedItem.ToString();
            if (this.m_SchemeArray[tempScheme] != null)
                this.m_SchemeArray[tempScheme].Add(tempColor);
                // Numbers are formatted with the current culture, which is also the culture the
                // row parsers use. The text is padded to 22 characters; for example, " [0.1] -
                // [0.2]  " has 16 characters and gets 6 spaces.
                string listItemData = " [" + v_IndexFrom + "] - [" + v_IndexTo + "]  ";
                while (listItemData.Length < 22)
                {
                    listItemData += " ";
                }
            ListViewItem Lvi_item = new ListViewItem();
            Lvi_item.ForeColor = Color.White;
            Lvi_item.Text = listItemData;
            Lvi_item.BackColor = v_SelectedColor;
            this.listView1.Items.Add(Lvi_item);
        }

        /// <summary>
        /// Appends an entry to the working copy and the list view only; the selected scheme's list
        /// in m_SchemeArray is not changed.
        /// </summary>
        public void AddNewNDVIIndex( Color blob,  double from,  double to)
        {
            NDVIIndexColor tempColor = new NDVIIndexColor( blob, from, to);
             this.curent_color_list.Add(tempColor);
                string listItemData = " [" + from + "] - [" + to + "]  ";
                while (listItemData.Length < 22)
                {
                    listItemData += " ";
                }
            ListViewItem Lvi_item = new ListViewItem();
            Lvi_item.ForeColor = Color.White;
            Lvi_item.Text = listItemData;
            Lvi_item.BackColor = blob;
            this.listView1.Items.Add(Lvi_item);
        }

        /// <summary>
        /// Adds one display row in the same text format that the row parsers expect, without
        /// touching any entry list.
        /// </summary>
        public void AddListViewColorItem(Color blob,  double from,  double to)
        {
                string listItemData = " [" + from + "] - [" + to + "]  ";
                while (listItemData.Length < 22)
                {
                    listItemData += " ";
                }
            ListViewItem Lvi_item = new ListViewItem();
            Lvi_item.ForeColor = Color.White;
            Lvi_item.Text = listItemData;
            Lvi_item.BackColor = blob;
            this.listView1.Items.Add(Lvi_item);
        }
        
        /// <summary>
        /// Appends an entry directly to a slot list; the slot must already exist.
        /// </summary>
        public void AddNDVIIndex(Color blob, double from, double to, int list_index)
        {
            NDVIIndexColor tempColor = new NDVIIndexColor(blob, from, to);
            this.index_color_list[list_index].Add(tempColor);
        }
        
        /// <summary>
        /// Removes every selected row. For a row whose text yields two numbers, it also removes the
        /// first entry in the working copy whose bounds and color match that row, at the same index
        /// in the scheme's list. The row is removed from the view even when no entry matched.
        /// </summary>
        private void buttonRemoveIndex_Click(object sender, System.EventArgs e)
        {
            Color mystcolor;
            System.Text.RegularExpressions.Regex r = null;
            r = new System.Text.RegularExpressions.Regex(@"[\[\]]");
            double tempFrom = 0;
            double tempTo = 0;
            foreach (ListViewItem item in this.listView1.Items)
            {
                if (item.Selected == true)
                {
                    bool known_from = false;
                    bool known_to = false;
                    // The first piece that parses as a number becomes "from" and any later one
                    // becomes "to"; the bracket-free pieces such as " - " do not parse.
                    foreach (string aa in r.Split(item.Text))
                    {
                        double tempX = 0;
                        if (Double.TryParse(aa, out tempX))
                        {
                            if (known_from == true)
                            {
                                tempTo = tempX;
                                known_to = true;
                            }
                            if (known_from == false)
                            {
                                tempFrom = tempX;
                                known_from = true;
                            }
                        }
                    }
                    if (known_from && known_to)
                    {
                        mystcolor = item.BackColor;
                        int indxx = curent_color_list.FindIndex((System.Predicate<NDVIIndexColor>)delegate (NDVIIndexColor x)
                        {
                            return (x.IndexFrom == tempFrom && x.IndexTo == tempTo && x.ItemColor == mystcolor);
                        });
                        if (indxx != -1)
                        {
                            this.curent_color_list.RemoveAt(indxx);
                            string tempScheme = this.comboBoxNdviScheme.SelectedItem.ToString();
                            if (this.m_SchemeArray[tempScheme] != null)
                                this.m_SchemeArray[tempScheme].RemoveAt(indxx);
                        }
                    }
                    this.listView1.Items.Remove(item);
                }
                    
            }
        }
        
        /// <summary>
        /// Returns the first slot from 5 to 9 that is null or empty, or -1 when all are in use. A
        /// slot emptied by buttonRemoveScheme_Click counts as free.
        /// </summary>
        private int FindFreeSlot()
        {
            int FreeSlot = -1;
            for (int idx = 5; idx < color_list_max_count; idx++)
            {
                if ((this.index_color_list[idx] == null) || (this.index_color_list[idx].Count == 0))
                {
                    FreeSlot = idx;
                    break;
                }
            }
            return FreeSlot;
        }
        
        /// <summary>
        /// Rebuilds curent_color_list and the list view for the newly selected scheme. It is
        /// skipped while the constructor is loading unless the form is silent, and when nothing is
        /// selected.
        /// </summary>
        private void comboBoxNdviScheme_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!this.BSilent && m_bLoading)
                return;
            if (this.comboBoxNdviScheme.SelectedIndex == -1) 
                return;
            this.curent_color_list.Clear();
            this.listView1.Items.Clear();
            int v_item_selected = this.comboBoxNdviScheme.SelectedIndex;
            // Indexes 0 to 3 read the fixed slots directly instead of going through the
            // dictionary; this matches because the constructor and LoadXmlSettings both fill slot
            // i for combo item i.
            switch (v_item_selected)
            {
                case 0:
                    {
                        this.curent_color_list.AddRange(this.index_color_list[0]);
                        this.IsBand = false;
                        break;
                    }
                case 1:
                    {
                        this.curent_color_list.AddRange(this.index_color_list[1]);
                        this.IsBand = false;
                        break;
                    }
                case 2:
                    {
                        this.curent_color_list.AddRange(this.index_color_list[2]);
                        this.IsBand = false;
                        break;
                    }
                case 3:
                    {
                        this.curent_color_list.AddRange(this.index_color_list[3]);
                        this.IsBand = false;
                        break;
                    }
                case 4:
                    {
                        // "Bands" has no color entries, so the list view stays empty.
                        this.curent_color_list.Clear();
                        this.IsBand = true;
                        break;
                    }
                default:
                    {
                        // Added and loaded extra schemes are looked up by their displayed name.
                        this.curent_color_list.AddRange(this.m_SchemeArray[this.comboBoxNdviScheme.SelectedItem.ToString()]);
                        break;
                    }
            }
            for (int i = 0; i < this.curent_color_list.Count; i++)
            {
                // Each row color is rebuilt from the red, green and blue parts only, so rows are
                // drawn with full alpha.
                this.AddListViewColorItem(Color.FromArgb(
                    (int) this.curent_color_list[i].ItemColor.R,
                (int) this.curent_color_list[i].ItemColor.G,
                (int) this.curent_color_list[i].ItemColor.B), this.curent_color_list[i].IndexFrom,
                    this.curent_color_list[i].IndexTo);
            }
            // Only schemes past "Bands" can be removed, which protects the first four schemes and
            // the "Bands" entry.
            if (this.comboBoxNdviScheme.SelectedIndex > 4)
                this.buttonRemoveScheme.Enabled = true;
            else
                this.buttonRemoveScheme.Enabled = false;
            m_bRefreshNdviMap = this.checkBoxRefreshNdviMap.Checked;
        }
        
        /// <summary>
        /// Copies the clicked row's color and range into the editor controls, so Add/Update Index
        /// can then recolor that entry. The range is parsed the same way as in
        /// buttonAddIndex_Click; text that does not parse shows a grey color instead.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			
            if (this.listView1.SelectedIndices.Count <= 0)
                return;
            int idx = this.listView1.SelectedIndices[0];

if (idx >= 0) {
                double tempFrom = 0;
                double tempTo = 0;
                bool have_digs = false;
                System.Text.RegularExpressions.Regex engl = new System.Text.RegularExpressions.Regex(@"[\[\]]");
                string xxx = this.listView1.Items[idx].Text;
                string[] arr = engl.Split(xxx);
                if (arr.Length == 5 && (Double.TryParse(arr[1], out tempFrom) && (Double.TryParse(arr[3], out tempTo))))
                    have_digs = true;
                
                if (have_digs == true)
                {
                    this.buttonSetColor.BackColor = this.listView1.Items[idx].BackColor;
                    this.numericUpDownFrom.Value = Convert.ToDecimal(tempFrom);
                    this.numericUpDownTo.Value = Convert.ToDecimal(tempTo);
                }
                else
                    this.buttonSetColor.BackColor = Color.LightGray;
                
            }
        }
        
        /// <summary>
        /// The chosen color is kept as the button's background, which buttonAddIndex_Click reads as
        /// the color to apply.
        /// </summary>
        private void buttonSetColor_Click(object sender, System.EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
                this.buttonSetColor.BackColor = this.colorDialog1.Color;
        }
        
        /// <summary>
        /// Rewrites the settings file with every scheme as a Table element holding one Index
        /// element per entry. Returns false for an empty path. The "Bands" key is removed from
        /// m_SchemeArray first, so its null list is never enumerated.
        /// </summary>
        private bool SaveXmlSettings(string csFileName)
        {
            if (string.IsNullOrEmpty(csFileName))
                return false;
            if (File.Exists(csFileName))
                File.Delete(csFileName);
            if (m_SchemeArray.ContainsKey("Bands"))
                m_SchemeArray.Remove("Bands");
            using (StreamWriter file = File.CreateText(csFileName))
            {
                XElement settings = new XElement("BriridexAppSettings");
                // With no counted schemes, only the empty root element is written.
                if (color_list_count > 0)
                    settings.Add(new XElement("NDVISchemeList", from x in this.m_SchemeArray
                                                                select new XElement("Table", new XAttribute("name", x.Key),
                                                                from eng in x.Value
                                                                select new XElement("Index", new XAttribute("Color", eng.ItemColorString),
                                                                new XAttribute("From", eng.IndexFrom),
                                                                new XAttribute("To", eng.IndexTo)))));

                 // From and To are double attributes, which LINQ to XML formats with invariant
                 // culture; this matches the invariant parsing in LoadXmlSettings.
                 string result = settings.ToString();
                 file.Write(result);
                 file.Close();
                return true;
            }
            
        }
        
        /// <summary>
        /// Writes the same layout to a file chosen in a save dialog. Its button is hidden by the
        /// designer.
        /// </summary>
        private void SaveXmlSettings()
        {
            this.saveFileDialog1.Filter = "AgroSENSE settings|*.ass";
                this.saveFileDialog1.Title = "Save Settings to File";
                if (this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK && this.saveFileDialog1.FileName != "")
                {
                    using (StreamWriter file = File.CreateText(this.saveFileDialog1.FileName))
                    {
                        XElement settings = new XElement("BriridexAppSettings");
                        
                        // Here the Color attribute is the Color object's own text, for example
                        // "Color [A=255, R=0, G=51, B=0]"; the loader's token positions 4, 6 and 8
                        // pick R, G and B from that form.
                        if (color_list_count > 0)
                            settings.Add(new XElement("NDVISchemeList", from x in this.m_SchemeArray select new XElement("Table",
                                                                                                                            new XAttribute("name", x.Key),
                                                                                                                from eng in x.Value
                                                                                                                select new XElement("Index",new XAttribute("Color", eng.ItemColor),
                                                                                                                                    new XAttribute("From", eng.IndexFrom),
                                                                                                                                    new XAttribute("To", eng.IndexTo)))));

                        string result = settings.ToString();
                        file.Write(result);
                    }
        }
        }
        
        /// <summary>
        /// Before the form first shows, loads schemes from ProfileSetting and then restores the
        /// scheme name saved by buttonOk_Click. Setting SelectedItem fires the selection handler,
        /// which fills the list view. Without a profile path, neither step runs.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
	            if (!string.IsNullOrEmpty(this.ProfileSetting))
			 {
	                this.LoadXmlSettings(this.ProfileSetting);
			RegistryKey key = null;
	            key = Registry.CurrentUser.OpenSubKey(@"Software\Melbelix Group\AgroSense", false);
	            if (key != null)
	            {
	                // restore the last chosen profile
	                string x = (string)key.GetValue("ProfileNdvi");
	                this.comboBoxNdviScheme.SelectedItem = x;
	                key.Close();
	            }

			 }

            base.OnLoad(e);
        }

        /// <summary>
        /// Replaces all schemes with the tables in the file, returning false when the file does not
        /// exist. Each table goes into the next slot from 0 in file order, so combo index i matches
        /// slot i. A duplicate table name makes Dictionary.Add throw.
        /// </summary>
        private bool LoadXmlSettings(string csFile)
        {
            if (!File.Exists(csFile))
                return false;
            using (StreamReader sr = File.OpenText(csFile))
            {
                // A missing NDVISchemeList element makes Element return null, so the file must
                // contain it.
                IEnumerable<XElement> aa = XElement.Parse(sr.ReadToEnd()).Element("NDVISchemeList").Elements();
                int ss = aa.Count();
                int idx = 0;
                if (ss > 0)
                {
                    this.comboBoxNdviScheme.Items.Clear();
                    this.m_SchemeArray.Clear();
                    // Only slots below the old count are cleared; the rest keep their lists.
                    for (int q = 0; q < this.color_list_count; q++)
                    {
                        if (this.index_color_list[q] != null)
                            this.index_color_list[q].Clear();
                    }
                    this.color_list_count = 0;

                    double tempFrom = 0;
                    double tempTo = 0;
                    foreach (XElement xe in aa)
                    {
                        idx++;
                        string xx = xe.Attribute("name").Value;
                        if (this.index_color_list[color_list_count] == null)
                            this.index_color_list[color_list_count] = new System.Collections.Generic.List<NDVIIndexColor>();
                        // Descendants covers all nested elements, so each Index child of a table
                        // becomes one entry.
                        foreach (XElement yy in xe.Descendants())
                        {
                            // Splitting "Color [A=255, R=0, G=51, B=0]" on these separators gives
                            // Color, A, 255, R, 0, G, 51, B, 0, so tokens 4, 6 and 8 are the red,
                            // green and blue values.
                            string[] x1 = yy.Attribute("Color").Value.Split(new String[] { "=", " ", "[", "]", "," }, StringSplitOptions.RemoveEmptyEntries);
                            double.TryParse(yy.Attribute("From").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out tempFrom);
                            double.TryParse(yy.Attribute("To").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out tempTo);
                            this.AddNDVIIndex(Color.FromArgb(Convert.ToInt32(x1[4]), Convert.ToInt32(x1[6]), Convert.ToInt32(x1[8])), tempFrom, tempTo, this.color_list_count);
                        }
                        this.m_SchemeArray.Add(xx, this.index_color_list[this.color_list_count]);
                        // Each added item is selected as it is added, so the selection handler
                        // runs once per table and the last table ends up shown.
                        this.comboBoxNdviScheme.SelectedIndex = this.comboBoxNdviScheme.Items.Add(xx);
                        this.color_list_count++;
                    }
                }
                // When the file did not contain "Bands", it is inserted at position 4, or after the
                // loaded tables when fewer are loaded, and here it is counted in color_list_count.
                if(!this.comboBoxNdviScheme.Items.Contains("Bands"))
                {
                    this.m_SchemeArray.Add("Bands", null);
                    comboBoxNdviScheme.Items.Insert(Math.Min(4, comboBoxNdviScheme.Items.Count), "Bands");
                    this.color_list_count++;
                }
                // Slot 0 is refilled with the first built-in scheme after loading. Because the
                // first table's name maps to that same list, that name now shows the built-in
                // colors instead of the file's.
                PopulateDefaultColorList(0);
            }
            return true;
        }
        
        /// <summary>
        /// Lets the user pick a settings file and loads it; the result of the load is ignored.
        /// </summary>
        private void LoadXmlSettings()
        {
            this.openFileDialog1.Filter = "AgroSENSE settings|*.ass";
            this.openFileDialog1.Title = "Open AgroSENSE Settings File";
            this.openFileDialog1.RestoreDirectory = true;
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                LoadXmlSettings(this.openFileDialog1.FileName);
            }
        }
        
        private void m_btnSaveSetting_Click(object sender, System.EventArgs e)
        {
            this.SaveXmlSettings();
        }
        
        /// <summary>
        /// Asks for confirmation first, because loading clears every current scheme. Its button is
        /// hidden by the designer.
        /// </summary>
        private void m_btnLoadSetting_Click(object sender, System.EventArgs e)
        {
            if(MessageBox.Show("Your current settings will be overwritten!", "Load Settings", MessageBoxButtons.OKCancel, 
                MessageBoxIcon.Warning) == DialogResult.OK)
                this.LoadXmlSettings();
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
         // Disposes the designer's component container only when called from Dispose() and not
         // from a finalizer.
         if (disposing && (components != null))
          {
           components.Dispose();
          }
         base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
         this.buttonRemoveScheme = new System.Windows.Forms.Button();
         this.label5 = new System.Windows.Forms.Label();
         this.checkBoxRefreshNdviMap = new System.Windows.Forms.CheckBox();
         this.comboBoxNdviScheme = new System.Windows.Forms.ComboBox();
         this.buttonAddScheme = new System.Windows.Forms.Button();
         this.buttonRemoveIndex = new System.Windows.Forms.Button();
         this.listView1 = new System.Windows.Forms.ListView();
         this.buttonAddIndex = new System.Windows.Forms.Button();
         this.label3 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.numericUpDownTo = new System.Windows.Forms.NumericUpDown();
         this.numericUpDownFrom = new System.Windows.Forms.NumericUpDown();
         this.label1 = new System.Windows.Forms.Label();
         this.buttonSetColor = new System.Windows.Forms.Button();
         this.colorDialog1 = new System.Windows.Forms.ColorDialog();
         this.buttonOk = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.m_btnSaveSetting = new System.Windows.Forms.Button();
         this.m_btnLoadSetting = new System.Windows.Forms.Button();
         this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
         this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTo)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFrom)).BeginInit();
         this.SuspendLayout();
         // 
         // buttonRemoveScheme
         // 
         this.buttonRemoveScheme.Location = new System.Drawing.Point(311, 55);
         this.buttonRemoveScheme.Name = "buttonRemoveScheme";
         this.buttonRemoveScheme.Size = new System.Drawing.Size(111, 23);
         this.buttonRemoveScheme.TabIndex = 3;
         this.buttonRemoveScheme.Text = "Remove scheme";
         this.buttonRemoveScheme.UseVisualStyleBackColor = false;
         this.buttonRemoveScheme.Click += new System.EventHandler(this.buttonRemoveScheme_Click);
         // 
         // label5
         // 
         this.label5.AutoSize = true;
         this.label5.Location = new System.Drawing.Point(157, 9);
         this.label5.Name = "label5";
         this.label5.Size = new System.Drawing.Size(113, 13);
         this.label5.TabIndex = 49;
         this.label5.Text = "Current NDVI scheme:";
         // 
         // checkBoxRefreshNdviMap
         // 
         this.checkBoxRefreshNdviMap.AutoSize = true;
         this.checkBoxRefreshNdviMap.Location = new System.Drawing.Point(131, 363);
         this.checkBoxRefreshNdviMap.Name = "checkBoxRefreshNdviMap";
         this.checkBoxRefreshNdviMap.Size = new System.Drawing.Size(254, 17);
         this.checkBoxRefreshNdviMap.TabIndex = 48;
         this.checkBoxRefreshNdviMap.Text = "Apply NDVI List changes to Current NDVI Image";
         this.checkBoxRefreshNdviMap.UseVisualStyleBackColor = true;
         this.checkBoxRefreshNdviMap.Visible = false;
         // 
         // comboBoxNdviScheme
         // 
         this.comboBoxNdviScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxNdviScheme.FormattingEnabled = true;
         this.comboBoxNdviScheme.Items.AddRange(new object[] {"Briridex",
            "NASA",
            "Mapir",
            "Mapir 2"});
         this.comboBoxNdviScheme.Location = new System.Drawing.Point(141, 25);
         this.comboBoxNdviScheme.Name = "comboBoxNdviScheme";
         this.comboBoxNdviScheme.Size = new System.Drawing.Size(146, 21);
         this.comboBoxNdviScheme.TabIndex = 1;
         this.comboBoxNdviScheme.SelectedIndexChanged += new System.EventHandler(this.comboBoxNdviScheme_SelectedIndexChanged);
         // 
         // buttonAddScheme
         // 
         this.buttonAddScheme.Location = new System.Drawing.Point(311, 23);
         this.buttonAddScheme.Name = "buttonAddScheme";
         this.buttonAddScheme.Size = new System.Drawing.Size(111, 23);
         this.buttonAddScheme.TabIndex = 2;
         this.buttonAddScheme.Text = "Add scheme...";
         this.buttonAddScheme.UseVisualStyleBackColor = false;
         this.buttonAddScheme.Click += new System.EventHandler (this.buttonAddScheme_Click);
         // 
         // buttonRemoveIndex
         // 
         this.buttonRemoveIndex.Location = new System.Drawing.Point(311, 148);
         this.buttonRemoveIndex.Name = "buttonRemoveIndex";
         this.buttonRemoveIndex.Size = new System.Drawing.Size(111, 23);
         this.buttonRemoveIndex.TabIndex = 7;
         this.buttonRemoveIndex.Text = "Remove Index";
         this.buttonRemoveIndex.UseVisualStyleBackColor = false;
         this.buttonRemoveIndex.Click += new System.EventHandler(this.buttonRemoveIndex_Click);
         // 
         // listView1
         // 
         this.listView1.BackColor = System.Drawing.SystemColors.Control;
         this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,System.Drawing.FontStyle.Bold,System.Drawing.GraphicsUnit.Point,((byte)(0)));
         this.listView1.FullRowSelect = true;
         this.listView1.LabelWrap = false;
         this.listView1.Location = new System.Drawing.Point(9, 25);
         this.listView1.Name = "listView1";
         this.listView1.ShowGroups = false;
         this.listView1.Size = new System.Drawing.Size(116, 386);
         this.listView1.TabIndex = 0;
         this.listView1.UseCompatibleStateImageBehavior = false;
         this.listView1.View = System.Windows.Forms.View.SmallIcon;
         this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
         // 
         // buttonAddIndex
         // 
         this.buttonAddIndex.Location = new System.Drawing.Point(311, 119);
         this.buttonAddIndex.Name = "buttonAddIndex";
         this.buttonAddIndex.Size = new System.Drawing.Size(111, 23);
         this.buttonAddIndex.TabIndex = 6;
         this.buttonAddIndex.Text = "Add/Update Index";
         this.buttonAddIndex.UseVisualStyleBackColor = false;
         this.buttonAddIndex.Click += new System.EventHandler(this.buttonAddIndex_Click);
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.Location = new System.Drawing.Point(203, 124);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(13, 13);
         this.label3.TabIndex = 42;
         this.label3.Text = "--";
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.Location = new System.Drawing.Point(181, 97);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(66, 13);
         this.label2.TabIndex = 41;
         this.label2.Text = "Index range:";
         // 
         // numericUpDownTo
         // 
         this.numericUpDownTo.DecimalPlaces = 2;
         this.numericUpDownTo.Increment = new decimal(new int[] {1,
            0,
            0,
            131072});
         this.numericUpDownTo.Location = new System.Drawing.Point(224, 122);
         this.numericUpDownTo.Maximum = new decimal(new int[] {1,
            0,
            0,
            0});
         this.numericUpDownTo.Minimum = new decimal(new int[] {1,
            0,
            0,
            -2147483648});
         this.numericUpDownTo.Name = "numericUpDownTo";
         this.numericUpDownTo.Size = new System.Drawing.Size(52, 20);
         this.numericUpDownTo.TabIndex = 5;
         // 
         // numericUpDownFrom
         // 
         this.numericUpDownFrom.DecimalPlaces = 2;
         this.numericUpDownFrom.Increment = new decimal(new int[] {1,
            0,
            0,
            131072});
         this.numericUpDownFrom.Location = new System.Drawing.Point(145, 122);
         this.numericUpDownFrom.Maximum = new decimal(new int[] {1,
            0,
            0,
            0});
         this.numericUpDownFrom.Minimum = new decimal(new int[] {1,
            0,
            0,
            -2147483648});
         this.numericUpDownFrom.Name = "numericUpDownFrom";
         this.numericUpDownFrom.Size = new System.Drawing.Size(52, 20);
         this.numericUpDownFrom.TabIndex = 4;
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Location = new System.Drawing.Point(12, 9);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(108, 13);
         this.label1.TabIndex = 38;
         this.label1.Text = "NDVI Index Color List";
         // 
         // buttonSetColor
         // 
         this.buttonSetColor.Location = new System.Drawing.Point(152, 157);
         this.buttonSetColor.Name = "buttonSetColor";
         this.buttonSetColor.Size = new System.Drawing.Size(118, 23);
         this.buttonSetColor.TabIndex = 8;
         this.buttonSetColor.Text = "Choose Index color...";
         this.buttonSetColor.UseVisualStyleBackColor = false;
         this.buttonSetColor.Click += new System.EventHandler(this.buttonSetColor_Click);
         // 
         // buttonOk
         // 
         this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.buttonOk.Image = global::DalvoVel.Properties.Resources.imgOk;
         this.buttonOk.Location = new System.Drawing.Point(478, 365);
         this.buttonOk.Name = "buttonOk";
         this.buttonOk.Size = new System.Drawing.Size(64, 64);
         this.buttonOk.TabIndex = 11;
         this.buttonOk.UseVisualStyleBackColor = true;
         this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
         // 
         // buttonCancel
         // 
         this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom| System.Windows.Forms.AnchorStyles.Right)));
         this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.buttonCancel.Image = global::DalvoVel.Properties.Resources.imgAnnulla;
         this.buttonCancel.Location = new System.Drawing.Point(548, 365);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(64, 64);
         this.buttonCancel.TabIndex = 12;
         this.buttonCancel.UseVisualStyleBackColor = true;
         this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
         // 
         // m_btnSaveSetting
         // 
         this.m_btnSaveSetting.Location = new System.Drawing.Point(131, 386);
         this.m_btnSaveSetting.Name = "m_btnSaveSetting";
         this.m_btnSaveSetting.Size = new System.Drawing.Size(99, 23);
         this.m_btnSaveSetting.TabIndex = 9;
         this.m_btnSaveSetting.Text = "Save Setting";
         this.m_btnSaveSetting.UseVisualStyleBackColor = false;
         this.m_btnSaveSetting.Visible = false;
         this.m_btnSaveSetting.Click += new System.EventHandler(this.m_btnSaveSetting_Click);
         // 
         // m_btnLoadSetting
         // 
         this.m_btnLoadSetting.Location = new System.Drawing.Point(236, 386);
         this.m_btnLoadSetting.Name = "m_btnLoadSetting";
         this.m_btnLoadSetting.Size = new System.Drawing.Size(99, 23);
         this.m_btnLoadSetting.TabIndex = 10;
         this.m_btnLoadSetting.Text = "Load Setting";
         this.m_btnLoadSetting.UseVisualStyleBackColor = false;
         this.m_btnLoadSetting.Visible = false;
         this.m_btnLoadSetting.Click += new System.EventHandler(this.m_btnLoadSetting_Click);
         // 
         // openFileDialog1
         // 
         this.openFileDialog1.FileName = "openFileDialog1";
         // 
         // AwColorSetting
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51))))); 
         this.ClientSize = new System.Drawing.Size(624, 441);
         this.Controls.Add(this.m_btnSaveSetting);
         this.Controls.Add(this.m_btnLoadSetting);
         this.Controls.Add(this.buttonRemoveScheme);
         this.Controls.Add(this.label5);
         this.Controls.Add(this.checkBoxRefreshNdviMap);
         this.Controls.Add(this.comboBoxNdviScheme);
         this.Controls.Add(this.buttonAddScheme);
         this.Controls.Add(this.buttonRemoveIndex);
         this.Controls.Add(this.listView1);
         this.Controls.Add(this.buttonAddIndex);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.numericUpDownTo);
         this.Controls.Add(this.numericUpDownFrom);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.buttonSetColor);
         this.Controls.Add(this.buttonOk);
         this.Controls.Add(this.buttonCancel);
         this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))); 
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "AwColorSetting";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Color Settings";
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTo)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFrom)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

        }
        #endregion
    }
}
