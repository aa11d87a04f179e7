/*
 * Provides two AutoCAD commands for the shared IntentManager singleton: one prints its state, the
 * other refreshes intents from the cloud and prints a report. UpdateIntent checks connectivity,
 * takes stored credentials or asks for them in a dialog, calls UpdateFromCloudAsync, then saves
 * newly entered credentials. It loads local data when the store is still empty, then formats the
 * report that TestIntent writes.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;
using EvroTec.ProDoc;

namespace EvroTec.ProDoc.Cloud
{
    // The cloud address of the ProDoc tools; also used by the "publish GLB" action of the EvroTec palette.
    internal class UrlLocalContext
    {
        public string UrlCloud = "https://intent-cloud.example/";
    }

    public class IntentTestCommands
    {

        [CommandMethod("TEST_INTENT_STATE")]
        public static void TestIntentState()
        {
            // With no open document the editor is null, and every write below is null-conditional,
            // so the command prints nothing.
            var ed = Application.DocumentManager.MdiActiveDocument?.Editor;
            var mgr = EvroTec.ProDoc.Storage.IntentManager.Instance;

            ed?.WriteMessage($"\nLastUpdate: {mgr.LastUpdate?.ToString() ?? "null (non finito o non partito)"}");
            ed?.WriteMessage($"\nIntent in memoria: {mgr.GetAll().Count}");
            ed?.WriteMessage($"\nLingua UI: {System.Globalization.CultureInfo.CurrentUICulture.Name}");
        }
        [CommandMethod("UPDATE_INTENT")]
        public static async void TestIntent()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc is null) return;
            var ed = doc.Editor;
            var urlCtx = new UrlLocalContext();
             // TestIntent is async void, so this catch is where failures from UpdateIntent get
             // reported on the command line.
             try
             {
                string report = await UpdateIntent(urlCtx);

                ed.WriteMessage("\n" + report);
             }
             catch (Exception ex)
             {
                ed.WriteMessage("\nUPDATE_INTENT: " + ex.Message);
             }
        }

        private static async Task<string> UpdateIntent(UrlLocalContext cCtx)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;

            Autodesk.AutoCAD.EditorInput.Editor? ed = doc?.Editor;

            ed?.WriteMessage($"\nlogin...");

            var lic = new RalleRix.License.Managers.PDLicenseMngr(new RalleRix.License.Models.PDLicenseContext());
            
            // Without connectivity it returns before reading credentials or touching the intent
            // store.
            if (!await lic.CheckInternetConnectionAsync())
                return "Nessuna connessione a internet.";

            var email = lic.RegGetEmail();
            var password = lic.RegGetPassword();
            var askedCredentials = false;
            // The dialog appears only if either stored value is missing; a cancelled dialog, where
            // ShowDialog returns false or null, ends the command.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                var form = new RalleRix.License.Forms.PDActivationForm(new RalleRix.License.Models.PDLicenseContext
                {
                    DoLogin = false
                });
                if (form.ShowDialog() != true)
                    return "Accesso annullato.";

                email = form.Username;
                password = form.Password;
                askedCredentials = true;
            }
            var mgr = EvroTec.ProDoc.Storage.IntentManager.Instance;
            var (status, message) = await mgr.UpdateFromCloudAsync(cCtx.UrlCloud, email, password);

            // Typed credentials are saved for every status except LoginFailed, so they are kept
            // even when the update fails for another reason. Stored credentials are never
            // rewritten.
            if (askedCredentials && status != EvroTec.ProDoc.Storage.IntentManager.UpdateStatus.LoginFailed)
                lic.RegSetUsernameAndPassword(email, password);
            // If the store is still empty after the cloud call, local data is loaded so the report
            // can still list intents.
            if (mgr.GetAll().Count == 0)
                mgr.LoadFromLocal();

            // In caso di fallimento, la riga di stato riporta la
            // causa (es. errore HTTP 404) prima dell'elenco.
            var intents = mgr.GetAll();
            var sb = new System.Text.StringBuilder();
            sb.Append(status).Append(": ").Append(message);
            sb.Append("\nIntent in uso (").Append(intents.Count).Append("):");
            foreach (var i in intents)
                sb.Append("\n  ").Append(i.Id).Append(" = ").Append(i.Label);
            return sb.ToString();
        }

    }
}
