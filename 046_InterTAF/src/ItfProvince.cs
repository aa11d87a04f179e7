namespace InterTAF
{
    public class ItfProvince
    {
        public string Sigla { get; set; }
        public string Name { get; set; }
    }

    public class ItfComuni
    {
        public string Sigla { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
