using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Customization;
using Xunit;

namespace AutodeskAutoCADCustomization.Tests
{
    public class ModifiedPackagePartTests
    {
        private static CheckBox Box(Form f, string name) => (CheckBox)f.Controls.Find(name, true).Single();

        [Fact]
        public void Dialog_ShowsTheFlagsAndOkRaisesTheCheckedOnes()
        {
            var cs = new CustomizationSection();
            cs.SetWorkspacesAreModified();
            cs.MenuGroup.SetModifiedItems(MenuGroup.ItemsCollection.Ribbons);

            using (var dlg = new ModifiedPackagePart(cs))
            {
                dlg.Show();
                Assert.True(Box(dlg, "workspace_checkbox").Checked);
                Assert.True(Box(dlg, "ribbon_checkbox").Checked);
                Assert.False(Box(dlg, "header_checkbox").Checked);
                Assert.False(Box(dlg, "toolbar_checkbox").Checked);

                Box(dlg, "header_checkbox").Checked = true;
                Box(dlg, "toolbar_checkbox").Checked = true;
                // A box can be checked but not cleared again.
                Box(dlg, "ribbon_checkbox").Checked = false;
                Assert.True(Box(dlg, "ribbon_checkbox").Checked);

                ((Button)dlg.Controls.Find("button_OK", true).Single()).PerformClick();
            }

            Assert.True(cs.HeaderSectionIsModified);
            Assert.False(cs.MNRRebuildRequired);
            Assert.True(cs.MenuGroup.IsModified(MenuGroup.ItemsCollection.Toolbars));
            Assert.True(cs.MenuGroup.IsModified(MenuGroup.ItemsCollection.Ribbons));
            Assert.False(cs.MenuGroup.IsModified(MenuGroup.ItemsCollection.Macros));
        }

        [Fact]
        public void Cancel_LeavesTheFlagsAlone()
        {
            var cs = new CustomizationSection();
            using (var dlg = new ModifiedPackagePart(cs))
            {
                dlg.Show();
                Box(dlg, "macro_checkbox").Checked = true;
                ((Button)dlg.Controls.Find("button_Cancel", true).Single()).PerformClick();
            }
            Assert.False(cs.MenuGroup.IsModified(MenuGroup.ItemsCollection.Macros));
        }
    }
}
