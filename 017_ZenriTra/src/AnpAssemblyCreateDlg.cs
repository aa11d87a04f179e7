using System.Collections.Generic;

namespace ZenriTra
{
    /// <summary>
    /// Nuova sezione tipo: la definizione di AnpAssemblyViewDlg con il primo nome libero
    /// ("Sezione Tipo N").
    /// </summary>
    public class AnpAssemblyCreateDlg : AnpAssemblyViewDlg
    {
        public AnpAssemblyCreateDlg()
            : base(new AnpAssembly(NewName()))
        {
        }

        private static string NewName()
        {
            Program.AnpDocument.Database.LoadAssembliesFromDb(out List<AnpAssembly> cAssemblies);
            HashSet<string> cNames = new HashSet<string>();
            foreach (AnpAssembly cAssembly in cAssemblies)
                cNames.Add(cAssembly.Name);
            int n = 1;
            while (cNames.Contains("Sezione Tipo " + n))
                n++;
            return "Sezione Tipo " + n;
        }
    }
}
