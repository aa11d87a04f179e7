using System;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Modules.Compute;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Ponte tra un elemento BIM (muro o solaio) e il riferimento acustico del suo Tipo:
    /// legge il TypeId assegnato all'elemento e la proprietà "Acustico.StructureId" del Tipo.
    /// </summary>
    public static class AcousticPropertyBridge
    {
        private const string StructureIdKey = "Acustico.StructureId";

        /// <summary>
        /// Guid del Tipo assegnato all'elemento e suo Acustico.StructureId; null dove mancano.
        /// </summary>
        public static (Guid? TypeGuid, string? StructureId) TryGetAcousticReference(
            Transaction tr, ObjectId id, BimElementType elemType)
        {
            ObjectId typeId = ReadTypeId(tr, id, elemType);
            if (typeId.IsNull || typeId.IsErased) return (null, null);

            var model = BimTypeRegistry.Load(tr, typeId);
            if (model == null) return (null, null);

            string? structureId =
                model.Properties.TryGetValue(StructureIdKey, out var v) && !string.IsNullOrWhiteSpace(v.TextValue)
                    ? v.TextValue
                    : null;
            return (model.TypeGuid, structureId);
        }

        public static string? TryGetAcousticStructureId(Transaction tr, ObjectId id, BimElementType elemType)
            => TryGetAcousticReference(tr, id, elemType).StructureId;

        // Il Tipo di un solaio sta nei dati solaio, quello di un muro nei dati muro.
        private static ObjectId ReadTypeId(Transaction tr, ObjectId id, BimElementType elemType)
        {
            if (elemType == BimElementType.Floor)
                return FloorRepository.Load(tr, id)?.BimType?.TypeId ?? ObjectId.Null;
            return WallRepository.Load(tr, id)?.BimType?.TypeId ?? ObjectId.Null;
        }
    }
}
