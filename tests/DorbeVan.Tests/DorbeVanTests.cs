using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace DorbeVan.Tests
{
    public class DorbeVanTests
    {
        private static List<SgField> CategoryFields()
        {
            var fields = new List<SgField>();
            foreach (var (type, name, len) in new[] { (SgField.eType.FLD_STRING, "Materiale", 50), (SgField.eType.FLD_DOUBLE, "Altezza", 0) })
            {
                var f = new SgField { CsLabel = name, CsField = name, EType = type, NMaxLength = len, BVisible = true, BWriteable = true };
                string prefix = type == SgField.eType.FLD_STRING ? "cs" : "d";
                f.CsCompleteFieldName = "Pali_" + prefix + f.CsField + "_" + f.GetV() + "_" + f.GetW() + "_" + f.GetObbligatory() + "_" + f.NMaxLength + "_" + f.CsLabel;
                fields.Add(f);
            }
            return fields;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void DorbeVanCommandShowsTheCategoriesOfTheLinkedDatabase()
        {
            using (new TestDatabase())
            {
                Assert.True(SgSQLSupport.CreateTableFromList("Pali", CategoryFields()), SgSQLSupport.CsErrorStatus);
                var output = new StringWriter();
                CommandHost.Output = output;
                CommandHost.Input = new StringReader("");
                CommandHost.Reset();
                CommandHost.Load(typeof(Program).Assembly);
                CommandHost.Input = new StringReader("DORBEVAN\n");
                CommandHost.RunScript();

                Assert.DoesNotContain("Error in", output.ToString());
                var list = Find<ListView>(Program.m_cMainPalette, "m_cLwCategories");
                Assert.Equal(new[] { "Pali" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
            }
        }

        [Fact]
        public void LoginIsCheckedAgainstTheUsersWithSha1Passwords()
        {
            using (new TestDatabase())
            {
                Assert.Equal(SgSQLSupport.eSqlSuppResult.TRUE, SgSQLSupport.SetUser(new SgUserStructure(0, "mario", "segreta1", (uint)SgSessionMng.eGrade.CAN_MODIFY)));
                Assert.True(Program.GetDBLayer.LoadData("SELECT * FROM TblUsers"));
                Assert.Equal(SgUtil.GetSHA1("segreta1"), Program.GetDBLayer.DT.Rows[0]["TblUsers_csPassword"]);
                Assert.Equal(0u, SgSessionMng.GetUserFrom("mario", "sbagliata"));
                Assert.Equal(0u, SgSessionMng.GetUserFrom("mario' OR '1'='1", "x"));

                using (var dlg = new SgPasswdDlg())
                {
                    dlg.Show();
                    Find<TextBox>(dlg, "m_cTxtUser").Text = "mario";
                    Find<TextBox>(dlg, "m_cTxtPasswd").Text = "segreta1";
                    Find<Button>(dlg, "m_cBtnOK").PerformClick();
                    Assert.True(dlg.BLogged);
                }
                Assert.Equal(SgSessionMng.eGrade.CAN_MODIFY, SgSessionMng.EDefGrade);
                Assert.Equal("mario", SgSessionMng.CsUsername);
            }
        }

        [Fact]
        public void AccessIsRefusedWhenTheAdministratorCannotBeRead()
        {
            using (new TestDatabase())
            {
                // A linked database without the users table: the administrator's query fails (its messages are closed).
                Assert.True(Program.GetDBLayer.ExecuteQuery("DROP TABLE TblUsers ;"));
                bool bAccess = true;
                Session.WithDialogs(() => bAccess = SgSessionMng.CheckAccess(SgSessionMng.eGrade.CAN_ADMIN));
                Assert.False(bAccess);
            }
        }

        /// <summary>Makes category Pali, draws a closed polyline and stores a record for it as the record form does.</summary>
        private static ObjectId StoreRecordForNewPolyline()
        {
            Assert.True(SgSQLSupport.CreateTableFromList("Pali", CategoryFields()), SgSQLSupport.CsErrorStatus);
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            Database db = Program.Document.ActiveDatabase;
            ObjectId plId;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                var pl = new Polyline();
                pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
                pl.AddVertexAt(1, new Point2d(10, 0), 0, 0, 0);
                pl.AddVertexAt(2, new Point2d(10, 5), 0, 0, 0);
                pl.Closed = true;
                plId = ms.AppendEntity(pl);
                tr.AddNewlyCreatedDBObject(pl, true);
                tr.Commit();
            }

            // The record form, as SgFormMngr builds it from the table's columns; field 3 takes the handle.
            Assert.True(Program.GetDBLayer.GetColumnsFromTable("Pali", out List<DataColumn> cols));
            var panel = new FlowLayoutPanel();
            foreach (DataColumn c in cols)
            {
                var f = new SgField();
                Assert.True(f.ParseToField(c));
                panel.Controls.Add(new SgTextBoxUc(f));
            }
            ((SgTextBoxUc)panel.Controls[3]).m_cTxtValue.Text = plId.Handle.Value.ToString();
            panel.Controls.Cast<SgTextBoxUc>().Single(t => t.CsFieldName == "csMateriale").m_cTxtValue.Text = "Cemento";
            panel.Controls.Cast<SgTextBoxUc>().Single(t => t.CsFieldName == "dAltezza").m_cTxtValue.Text = "7.5";
            Assert.True(SgUtil.ControlsToFields(panel.Controls, out List<SgField> values));
            Assert.True(Program.GetDBLayer.ExecuteFieldQuery("Pali", values, false), Program.GetDBLayer.CsErrorStatus);
            Assert.True(Program.Document.Database.SetXData(plId, SgCommon.AppXDataName, SgCommon.SgCategoryStr, "Pali"));
            return plId;
        }

        [Fact]
        public void RecordStoredForAnEntityIsFoundAgainFromIt()
        {
            using (new TestDatabase())
            {
                ObjectId plId = StoreRecordForNewPolyline();
                Assert.True(Program.Document.Database.GetXData(plId, SgCommon.AppXDataName, SgCommon.SgCategoryStr, out string table));
                Assert.Equal("Pali", table);
                Assert.True(SgSQLSupport.GetFieldLstFromHandle(table, plId.Handle.Value, out List<SgFieldValue> found), SgSQLSupport.CsErrorStatus);
                Assert.Contains(found, v => v.CsValue == "Cemento");
                Assert.Contains(found, v => v.CsValue == "7.5");
            }
        }

        /// <summary>The search form of category Pali, as the search window builds it from the table's columns.</summary>
        private static FlowLayoutPanel SearchPanel()
        {
            Assert.True(Program.GetDBLayer.GetColumnsFromTable("Pali", out List<DataColumn> cols));
            var panel = new FlowLayoutPanel();
            foreach (DataColumn c in cols)
            {
                var f = new SgField();
                Assert.True(f.ParseToField(c));
                panel.Controls.Add(new SgTextBoxUcSQL(f));
            }
            return panel;
        }

        [Fact]
        public void SearchMatchesTextByPartAndRejectsANonNumberForANumber()
        {
            using (new TestDatabase())
            {
                ObjectId plId = StoreRecordForNewPolyline();
                FlowLayoutPanel panel = SearchPanel();
                SgTextBoxUcSQL text = panel.Controls.Cast<SgTextBoxUcSQL>().Single(t => t.CsFieldName == "csMateriale");
                SgTextBoxUcSQL number = panel.Controls.Cast<SgTextBoxUcSQL>().Single(t => t.CsFieldName == "dAltezza");

                text.m_cTxtValue.Text = "ement";
                Assert.True(SgSQLSupport.DoSearchQuery("Pali", null, panel.Controls), SgSQLSupport.CsErrorStatus);
                Assert.Equal(plId.Handle.Value, System.Convert.ToInt64(Program.GetDBLayer.DT.Rows.Cast<DataRow>().Single()["Pali_nObjectHandle"]));

                text.m_cTxtValue.Text = "Legno";
                Assert.True(SgSQLSupport.DoSearchQuery("Pali", null, panel.Controls));
                Assert.Empty(Program.GetDBLayer.DT.Rows);

                text.m_cTxtValue.Text = "";
                number.m_cTxtValue.Text = "7,5x";
                Assert.False(SgSQLSupport.DoSearchQuery("Pali", null, panel.Controls));
                Assert.Contains("7,5x", SgSQLSupport.CsErrorStatus);
            }
        }

        [Fact]
        public void SearchWithOrLeavesDeletedRecordsOut()
        {
            using (new TestDatabase())
            {
                StoreRecordForNewPolyline();
                FlowLayoutPanel panel = SearchPanel();
                // Material "Legno" OR height 7.5: the record (Cemento, 7.5) matches by its height.
                foreach (SgTextBoxUcSQL box in panel.Controls) box.m_cCmbCongiunzione.SelectedIndex = 1;
                panel.Controls.Cast<SgTextBoxUcSQL>().Single(t => t.CsFieldName == "csMateriale").m_cTxtValue.Text = "Legno";
                panel.Controls.Cast<SgTextBoxUcSQL>().Single(t => t.CsFieldName == "dAltezza").m_cTxtValue.Text = "7.5";
                Assert.True(SgSQLSupport.DoSearchQuery("Pali", null, panel.Controls), SgSQLSupport.CsErrorStatus);
                Assert.Single(Program.GetDBLayer.DT.Rows);

                // Once the record is deleted, the same search finds nothing.
                Assert.True(Program.GetDBLayer.ExecuteQuery("UPDATE Pali SET Pali_IsDeleted = 1;"), Program.GetDBLayer.CsErrorStatus);
                Assert.True(SgSQLSupport.DoSearchQuery("Pali", null, panel.Controls), SgSQLSupport.CsErrorStatus);
                Assert.Empty(Program.GetDBLayer.DT.Rows);
            }
        }
    }
}
