using System;

namespace EvroTec.Support.Manager
{
    /// <summary>
    /// Dice alla form figlia che sta aggiornando la propria form (UI)
    /// per evitare cancellazione dell entity in memoria
    /// </summary>
    class AnUpdateUIMngr
    {
        /// <summary>
        /// This is a nesting depth: each BeginUpdateUI must be matched by one EndUpdateUI.
        /// </summary>
        private int onUpdateUI = 0;

        private const string beginEndErr = "BeginUpdateUI/EndUpdateUI non bilanciati";
        public void BeginUpdateUI()
        {
            try
            {
                if (onUpdateUI < 0)
                    throw new Exception(beginEndErr);

                onUpdateUI++;
            }
            catch (Exception)
            {
            }
        }

        public void EndUpdateUI()
        {
            try
            {
                // An extra EndUpdateUI is swallowed, so the counter never goes below zero.
                if (onUpdateUI <= 0)
                    throw new Exception(beginEndErr);

                onUpdateUI--;
            }
            catch (Exception)
            {
            }
        }


        public bool isUpdatingUI()
        {
            return onUpdateUI > 0;
        }
    }
}
