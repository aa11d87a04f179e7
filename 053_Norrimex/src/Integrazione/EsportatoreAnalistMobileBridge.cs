/*
 * Registra points EsportatoreAnalistMobileEsterno.Esporta at ScriviAnls, so each export request
 * through that hook runs AnMenuController.ExportFileAnalistMobile(true, false).
 */
using System.Collections.Generic;
using GallaTra.Core.Integrazione;

namespace Norrimex.Integrazione;

public static class EsportatoreAnalistMobileBridge
{
    public static void Registra()
    {
        EsportatoreAnalistMobileEsterno.Esporta = ScriviAnls;
    }

    private static void ScriviAnls(
        string percorsoFile,
        IReadOnlyList<PuntoConvertito> punti,
        SistemaCoordinateEsportazione sistema
    )
    {
        AnMenuController.ExportFileAnalistMobile(true, false);
    }
}
