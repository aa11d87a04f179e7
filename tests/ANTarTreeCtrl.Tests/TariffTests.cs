using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AnTakeOffData;
using ANTarTreeCtrl;
using DevExpress.XtraTreeList;
using Xunit;

namespace ANTarTreeCtrl.Tests
{
    public class TariffTests
    {
        private const string Tariff =
            "<NewDataSet>" +
            "<TarCap><ID>1</ID><IDPAR>0</IDPAR><Voice>0</Voice><Code>A</Code><Descr>Scavi</Descr><UM></UM><Price>0</Price></TarCap>" +
            "<TarCap><ID>2</ID><IDPAR>1</IDPAR><Voice>1</Voice><Code>A.01</Code><Descr>Scavo a sezione</Descr><UM>m3</UM><Price>12.5</Price></TarCap>" +
            "<TarCap><ID>3</ID><IDPAR>1</IDPAR><Voice>1</Voice><Code>A.02</Code><Descr>Scavo di sbancamento</Descr><UM>m3</UM><Price>8</Price></TarCap>" +
            "</NewDataSet>";

        [Fact]
        public void PriceListOpensAsATreeAndAddsTheChosenItem()
        {
            string file = Path.Combine(Path.GetTempPath(), "tariffa_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, Tariff);
            try
            {
                using (var form = new Form())
                {
                    var tabs = new ANTarTabModule { Dock = DockStyle.Fill };
                    form.Controls.Add(tabs);
                    form.Show();
                    Assert.True(tabs.LoadArchive(file), tabs.LastError);
                    Assert.False(tabs.LoadArchive(file + ".missing"));

                    var tree = (TreeList)tabs.Controls.Find("TarTreeList", true).Single();
                    TarVoice root = (TarVoice)tree.GetDataRecordByNode(tree.Nodes.Single());
                    Assert.Equal("Scavi", root.Descr);
                    Assert.Equal(2, tree.Nodes[0].Nodes.Count);

                    TarVoice added = null;
                    tabs.AddVoice += (s, e) => added = e.Item;
                    tree.FocusedNode = tree.FindNodeByFieldValue("Code", "A.02");
                    tree.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tree, new object[] { EventArgs.Empty });
                    ((Button)tabs.Controls.Find("BtnAdd", true).Single()).PerformClick();
                    Assert.Equal(8, added.Price);
                    Assert.Equal("A.02", added.Code);
                }
            }
            finally { File.Delete(file); }
        }
    }
}
