namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Rappresenta un pilastro in un edificio, con parametri per la geometria e il suo posizionamento nel livello.
    /// </summary>
    public class PillarModel
    {
        /// <summary> Tag per i pilastri generati, utilizzato per identificarli nel modello. </summary>
        public const string TAG = "PILASTRO";
        /// <summary> Nome del materiale del pilastro </summary>
        public string MaterialName { get; set; } = "CLS";
        /// <summary> Nome del blocco associato al pilastro </summary>
        public string BlockName { get; set; } = "";
        /// <summary> Offset alla base del pilastro in metri, rispetto alla quota del livello di base </summary>
        /// Può essere utilizzato per spostare il pilastro verso l'alto o verso il basso.
        public double BaseOffset { get; set; } = 0.0;
        /// <summary> Offset alla sommità del pilastro in metri, rispetto alla quota del livello di riferimento </summary>        
        public double TopOffset { get; set; } = 0.0;
        /// <summary> Oggetto sorgente dei dati utilizzati per creare il pilastro </summary>
        public PillarSource Source { get; set; }
        /// <summary> Calcola la quota di base del pilastro, tenendo conto dell'offset rispetto al livello di base </summary>
        public double GetBaseZ(LevelData level)
            => level.BaseElevation + BaseOffset;
        /// <summary> Calcola la quota in cima al pilastro, tenendo conto dell'offset rispetto al livello di riferimento </summary>
        public double GetTopZ(LevelData level)
            => level.TopElevation + TopOffset;
        /// <summary>Calcola l'altezza reale del pilastro = topZ − baseZ.</summary>
        public double GetHeight(LevelData level)
            => GetTopZ(level) - GetBaseZ(level);
    }
}
