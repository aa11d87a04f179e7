using Autodesk.AutoCAD.ApplicationServices;


namespace GallaTra.Autocad
{
    internal class AnRiconfPromptMng
    {
        
        /// <summary>
        /// Blocca il documento se non e' gia' bloccato in scrittura.
        /// Ritorna null se non bloccabile o gia' in stato bloccato compatibile.
        /// </summary>
        public static DocumentLock LockIfNeeded(Document doc)
        {
            if (doc == null)
                return null;

            try
            {
                // Se è già bloccato in scrittura non bloccare di nuovo.
                if (doc.LockMode() == DocumentLockMode.Write ||
                    doc.LockMode() == DocumentLockMode.ExclusiveWrite ||
                    doc.LockMode() == DocumentLockMode.ProtectedAutoWrite)
                {
                    return null;
                }

                // The caller owns the returned lock and must dispose it to release the document.
                return doc.LockDocument();
            }
            catch
            {
                // A failure to lock also gives null, so callers cannot tell "already locked" from
                // "lock failed".
                return null;
            }
        }
    }
}
