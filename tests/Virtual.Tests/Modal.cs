using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Virtual.Tests
{
    /// <summary>Runs code that may show modal dialogs, closing (cancelling) each new one shown.</summary>
    internal static class Modal
    {
        public static List<Form> Run(Action fnAct)
        {
            var cShown = new List<Form>();
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            using (Timer cTimer = new Timer { Interval = 100 })
            {
                cTimer.Tick += (s, e) =>
                {
                    foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).Except(cShown).ToArray())
                        if (cForm.Visible) { cShown.Add(cForm); cForm.Close(); }
                };
                cTimer.Start();
                fnAct();
                cTimer.Stop();
            }
            return cShown;
        }
    }
}
