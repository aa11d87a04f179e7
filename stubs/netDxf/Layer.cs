// Stand-in for netDxf.Tables.Layer: a named layer, written to the LAYER table.
namespace netDxf.Tables
{
    public class Layer
    {
        public string Name { get; private set; }
        public AciColor Color { get; set; }

        public Layer(string name)
        {
            Name = name;
            Color = new AciColor(7);
        }

        public static Layer Default
        {
            get { return new Layer("0"); }
        }
    }
}
