/*
 * A dialog for editing one tag name and its list of values. The caller sets DataTag and TagList,
 * calls Create to copy them into the two text boxes, and then shows the form. When OK is clicked,
 * button1_Click checks both boxes and writes the results back into the same two properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Matterport
{
    public partial class AnMtTagDlg : Form
    {
        public List<string> TagList { get; set; } = new List<string>();
        public string DataTag { get; set; }
        public AnMtTagDlg()
        {
            InitializeComponent();
        }
        public void Create()
        {
            if (!String.IsNullOrEmpty(DataTag))
            {
                txtTag.Text = DataTag;
            }
            if (TagList.Count != 0)
            {
                // Each value is followed by a comma, so ["A","B"] shows as "A,B,". The click
                // handler drops the empty piece after the last comma, so the text round-trips.
                String csValues = String.Empty;
                foreach (String csTag in TagList)
                {
                    csValues += csTag + ",";
                }
                cTextValues.Text = csValues;
            }
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            // Only trailing whitespace is trimmed. The tag is stored in the case it was typed,
            // while the values are upper-cased.
            String csResult = txtTag.Text.TrimEnd();
            if (String.IsNullOrEmpty(csResult))
            {
                System.Windows.Forms.MessageBox.Show("Please enter TAG");
                // button1 has DialogResult OK set in the designer, so resetting it to None keeps
                // the form open after the message.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }
            DataTag = csResult;
            csResult = cTextValues.Text.TrimEnd().ToUpper();
            if (String.IsNullOrEmpty(csResult))
            {
                System.Windows.Forms.MessageBox.Show("Please enter Values");
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }
            // For example, "a, b,,c," splits into "A", " B", "", "C", "". The empty pieces are
            // skipped, and the leading space on " B" is kept. TagList is only replaced once both
            // checks have passed.
            String[] csaValues = csResult.Split(',');
            TagList.Clear();
            foreach (String csVal in csaValues)
            {
                if (!string.IsNullOrEmpty(csVal))
                {
                    TagList.Add(csVal.ToUpper());
                }
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
