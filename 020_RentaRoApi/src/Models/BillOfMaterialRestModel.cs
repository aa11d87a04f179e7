/*
 * One component row of a product's bill of material: its unit, quantity and cost, whether it may
 * be edited or removed, an optional price variation and a sort position.
 */
namespace RentaRo.Api.Models
{
    public class BillOfMaterialRestModel
    {
        public int Oid { get; set; }

        public int ProductOid { get; set; }

        public int MasterOid { get; set; }

        public string Name { get; set; }

        public string UnitMeasurement { get; set; }

        public int UnitOid { get; set; }

        public double Qty { get; set; }

        public double Cost { get; set; }

        public bool IsEditable { get; set; }

        public bool IsRemovable { get; set; }

        public double? PriceVariation { get; set; }

        public int Sort { get; set; }
    }
}
