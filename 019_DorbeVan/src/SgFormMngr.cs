/*
 * Builds the record entry form for a table. Process reads the table's columns from the database
 * layer and turns each into an SgField with ParseToField. MakeForm then opens SgNewRecordDlg
 * modally, prefilled with the given values when a list is supplied. Each step reports failure as
 * false, with the reason in CsErrorStatus where one is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

namespace DorbeVan
{
    /// <summary>
    /// This class is used to manage the table form.
    /// </summary>
    public class SgFormMngr
    {
        /// <summary>
        /// The list of all editable/special fields.
        /// </summary>
        private List<SgField> m_cFields;

        /// <summary>
        /// The name of the table.
        /// </summary>
        private string m_csTable;

        public string CsErrorStatus { get { return m_csErrorStatus; } }
        private string m_csErrorStatus = string.Empty;

        public SgFormMngr()
        {
            this.m_cFields = new List<SgField>();
        }
       
        public bool Process(string csTable, List<SgFieldValue> cListValues)
        {
            if (string.IsNullOrEmpty(csTable))
            {
                m_csErrorStatus = "csTable is null";
                return false;
            }

            // The field list is reused across calls, so it is emptied to keep columns from a
            // previous table out.
            if (m_cFields.Count > 0) { m_cFields.Clear(); }

            List<DataColumn> cColsList;
            if (!Program.GetDBLayer.GetColumnsFromTable(csTable, out cColsList))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }

            foreach (DataColumn cCols in cColsList)
            {
                SgField cField = new SgField();
                // Aborts at the first column whose name cannot be parsed; CsErrorStatus is not
                // updated in that case.
                if (!cField.ParseToField(cCols))
                {
                    return false;
                }

                m_cFields.Add(cField);
            }

            this.m_csTable = csTable;
            if (!this.MakeForm(this.m_csTable, this.m_cFields, cListValues))
            {
                return false;
            }

            return true;
        }

        private bool MakeForm(string csTableName, List<SgField> cFields, List<SgFieldValue> cListValues)
        {
            SgNewRecordDlg cForm;
            
            try {
                // A null list opens an empty form. Any list, even an empty one, uses the
                // prefilling constructor.
                if (cListValues == null)
                {
                    cForm = new SgNewRecordDlg(csTableName, cFields);
                }
                else
                {
                    cForm = new SgNewRecordDlg(csTableName, cFields, cListValues);
                }
            }
            catch (Exception exc) {
                m_csErrorStatus = exc.Message;
                return false;
            }
            // Blocks until the dialog closes. Its result is not inspected, so true means only that
            // the form was shown.
            cForm.ShowDialog();

            return true;
        }
    }
}
