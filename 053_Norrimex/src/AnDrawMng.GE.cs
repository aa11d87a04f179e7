namespace Norrimex
{
    public static partial class AnDrawMng
    {
        /// <summary>
        /// Vero per i layer su cui si disegna il libretto (quelli creati da LayersLibrettoCreate).
        /// </summary>
        public static bool IsLayerLibretto(string csLayer)
        {
            Properties.Settings s = Properties.Settings.Default;
            string[] acLayers = { s.LayerStazioni, s.LayerCerchiStazioni, s.LayerTestiStazioni, s.LayerPunti, s.LayerCerchiPunti,
                                  s.LayerTestiPunti, s.LayerPianoQuotato, s.LayerCommenti, s.LayerPoligonali, s.LayerRILReteRilievo,
                                  s.LayerPoligoni, s.LayerPoligoniTratt, s.LayerRILFiduciali, s.LayerRILTriangoliPF };
            foreach (string csName in acLayers)
            {
                if (string.Equals(csName, csLayer, System.StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
