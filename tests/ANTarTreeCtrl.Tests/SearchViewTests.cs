using System;
using System.Linq;
using System.Windows.Forms;
using ANTarTreeCtrl;
using Xunit;

namespace ANTarTreeCtrl.Tests
{
    public class SearchViewTests
    {
        [Fact]
        public void AddInSearchViewWithNoRowAddsNothing()
        {
            using (var form = new Form())
            {
                var module = new ANTarModule { Dock = DockStyle.Fill };
                form.Controls.Add(module);
                form.Show();
                bool raised = false;
                module.AddVoice += (s, e) => raised = true;

                ((Button)module.Controls.Find("BtnSearch", true).Single()).PerformClick();
                var add = (Button)module.Controls.Find("BtnAdd", true).Single();
                add.Visible = true;
                add.PerformClick();

                Assert.False(raised);
            }
        }
    }
}
