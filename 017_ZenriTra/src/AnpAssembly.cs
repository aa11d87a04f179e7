using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    //Sezione tipo (assembly): blocco ANP_ASSEMBLY con il gruppo degli elementi e il punto di inserimento
    public class AnpAssembly
    {
        public AnpAssembly(string csName)
        {
            Name = csName;
            LayerName = "";
        }

        //Nome
        public string Name { get; set; }
        //Blocco ANP_ASSEMBLY
        public ObjectId ObjectId { get; set; }
        //Layer degli elementi
        public string LayerName { get; set; }
        //Gruppo degli elementi
        public ObjectId GroupId { get; set; }
        //Punto di riferimento
        public ObjectId PointId { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
