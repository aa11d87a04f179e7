namespace Virtual
{
    /// <summary>
    /// Tipi di striscia stradale, come valori di RensavikStrip.Type (XData STRIPESD):
    /// 0 continua, 1 tratteggiata, 2 doppia.
    /// </summary>
    public static class RensavikEnumStripType
    {
        public const int Continue = 0;
        public const int Dashed = 1;
        public const int Double = 2;
    }
}
