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
            var cErrors = new List<Exception>();
            // The forms' native Windows calls (user32 GetWindowDC while painting, SetFocus on closing) can't be
            // had here; the message loop reports them and goes on. Any other error fails the run.
            System.Threading.ThreadExceptionEventHandler fnError = (s, e) => cErrors.Add(e.Exception);
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            Application.ThreadException += fnError;
            try
            {
                using (Timer cTimer = new Timer { Interval = 100 })
                {
                    var cTries = new Dictionary<Form, int>();
                    cTimer.Tick += (s, e) =>
                    {
                        foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                        {
                            if (!cForm.Visible) continue;
                            if (!cShown.Contains(cForm)) cShown.Add(cForm);
                            // A form whose closing handler fails stays open: after a few tries it is hidden,
                            // which ends its modal loop.
                            cTries[cForm] = cTries.TryGetValue(cForm, out int n) ? n + 1 : 1;
                            if (n < 5) cForm.Close(); else cForm.Hide();
                        }
                    };
                    cTimer.Start();
                    fnAct();
                    cTimer.Stop();
                }
            }
            finally { Application.ThreadException -= fnError; }
            Exception cOther = cErrors.FirstOrDefault(e => !(e is EntryPointNotFoundException || e is DllNotFoundException));
            if (cOther != null) throw new InvalidOperationException("Error in the message loop: " + cOther.Message, cOther);
            return cShown;
        }

        /// <summary>A dialog's private control (or other field), by its name.</summary>
        public static T Field<T>(object o, string csName) =>
            (T)o.GetType().GetField(csName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
    }
}
