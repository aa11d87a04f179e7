namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Modello BIM logico di un'apertura (porta o finestra).
    /// Non è un ProxyEntity — è il dato sorgente serializzabile su DWG.
    /// La geometria è sempre derivata da HostWallHandle: mai stored, sempre computed.
    /// Questo garantisce sincronizzazione automatica con il muro padre.
    /// </summary>
    public class OpeningModel
    {
        /// <summary>Handle DWG del muro che ospita l'apertura. Hard reference logica.</summary>
        public string HostWallHandle { get; set; }

        /// <summary>
        /// Parametro di posizione sull'asse del muro [0, 1].
        /// 0 = StartPoint, 1 = EndPoint, 0.5 = metà muro.
        /// </summary>
        public double CenterParam { get; set; }

        /// <summary>Larghezza dell'apertura [m]. Es. 0.90 m per porta singola.</summary>
        public double Width { get; set; }

        /// <summary>Altezza dell'apertura [m]. Default 2.10 m porta.</summary>
        public double Height { get; set; } = 2.10;

        /// <summary>Classe BIM — corrisponde a OpeningElement.ClassName.</summary>
        public string ClassName { get; set; }

        /// <summary>
        /// Quota di imbotte [m] rispetto al piano del muro ospite.
        /// 0 per le porte, valore reale per le finestre.
        /// </summary>
        public double SillHeight { get; set; }
    }
}
