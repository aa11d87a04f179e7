namespace GallaTra.Core.Integrazione;

/// <summary>
/// Punto di estensione del sottoprogetto "rilievo del picchetto attraverso stazione
/// totale high-tech: comando UI + interfaccia di codice del protocollo". Il rilievo
/// appena letto resta registrato nel motore come <see cref="PunteggiatoBase"/> -
/// le più recenti, così il disegno all'interno del NATO riprende lo stesso
/// sistema di coordinate adottato per il rilievo del caposaldo ante 1988.
/// </summary>
public class PicchettoMisurato
{
    public required string Nome { get; init; }
    public required double Est { get; init; }
    public required double Nord { get; init; }
    public double? Quota { get; init; }
}

/// <summary>
/// Both hooks are null until the host assigns them. Callers must tell apart three outcomes: a
/// missing hook, a hook that returns null because the call was not handled, and an empty list,
/// which means the station was read but returned no stakes.
/// </summary>
public static class MisuraPicchettoEsterno
{
    /// <summary>
    /// Gestisce la comunicazione con la stazione totale, legge il valore e ritorna
    /// una lista di picchetti misurati ordinata. Sopprime il dialog di errore --
    /// la finestra chiamante mostra il proprio messaggio. Ritorna <c>null</c> se
    /// non gestito (no-op di default), altrimenti la lista letta, eventualmente vuota.
    /// </summary>
    public static Func<IReadOnlyList<PicchettoMisurato>>? Misura { get; set; }

    /// <summary>
    /// Elimina la catena sintetica di punteggiati del sopralluogo per lo stesso picchetto:
    /// da invocare alla conferma del picchetto, quando il rilievo strumentale ne sostituisce
    /// la ricostruzione di sopralluogo. Lasciare la catena renderebbe la tmp poligonale del
    /// tipo <c>Picchetto_1 &lt;-&gt; 2025.6.0950.SI &lt;-&gt; 2025.6.0950.SI &lt;-&gt; Picchetto_3</c> -
    /// tutti punteggiati, e dunque ignota a una linea di confine fissata (pallino pieno).
    /// </summary>
    public static Action<string>? Elimina { get; set; }
}
