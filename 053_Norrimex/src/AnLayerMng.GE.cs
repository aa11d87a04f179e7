using System;
using System.Collections.Generic;

namespace Norrimex
{
    internal partial class AnLayerMng
    {
        /// <summary>
        /// Il layer con quel nome, con il suo stato (visibile, congelato, bloccato, colore).
        /// </summary>
        public bool GetLayerByName(string csLayer, out AnLayer cLayer)
        {
            cLayer = null;
            List<AnLayer> cLayers;
            if (!GetAllLayers(out cLayers))
                return false;
            cLayer = cLayers.Find(l => string.Equals(l.Name, csLayer, StringComparison.OrdinalIgnoreCase));
            return cLayer != null;
        }

        /// <summary>
        /// Tutti i layer del disegno con il loro stato.
        /// </summary>
        public bool GetAllLayers(out List<AnLayer> cLayers) => GetLayers(out cLayers);
    }
}
