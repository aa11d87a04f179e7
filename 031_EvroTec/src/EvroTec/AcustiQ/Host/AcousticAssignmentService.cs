using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Modules.Compute;

namespace EvroTec.AcustiQ.Host
{
    /// <summary>
    /// Applicazione dell'assegnazione acustica a un entity BIM di EvroTec (muro/solaio).
    /// </summary>
    public static class AcousticAssignmentService
    {
        /// <summary>
        /// Assegna il riferimento acustico al BimType del muro/solaio indicato:
        /// se il tipo attuale è valido lo aggiorna, altrimenti riusa o crea
        /// un tipo con lo stesso riferimento e lo riassegna.
        /// Ritorna true se l'assegnazione è riuscita.
        /// </summary>
        public static bool AssignStructureId(Transaction tr, Database db,
            ObjectId oid, BimElementType elemType, string qualifiedStructureId,
            string? typeDisplayName = null)
        {
            // Blank references are refused before anything is loaded, so no type is ever written
            // with an empty key.
            if (string.IsNullOrWhiteSpace(qualifiedStructureId)) return false;
            switch (elemType)
            {
                case BimElementType.Wall:
                {
                    var wall = WallRepository.Load(tr, oid);
                    if (wall == null) return false;
                    // The element is saved only after a usable target type is found; when
                    // resolution fails the element keeps its old type.
                    var targetTypeId = ResolveTargetType(tr, db, wall.BimType.TypeId, qualifiedStructureId, typeDisplayName);
                    if (targetTypeId.IsNull) return false;
                    wall.BimType.TypeId = targetTypeId;
                    WallRepository.Save(tr, oid, wall);
                    return true;
                }
                case BimElementType.Floor:
                {
                    var floor = FloorRepository.Load(tr, oid);
                    if (floor == null) return false;
                    var targetTypeId = ResolveTargetType(tr, db, floor.BimType.TypeId, qualifiedStructureId, typeDisplayName);
                    if (targetTypeId.IsNull) return false;
                    floor.BimType.TypeId = targetTypeId;
                    FloorRepository.Save(tr, oid, floor);
                    return true;
                }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determina in quale tipo va assegnato il riferimento: se il tipo attuale
        /// è un riferimento valido lo aggiorna sul posto, altrimenti ne riusa uno
        /// già coerente o ne crea uno nuovo.
        /// </summary>
        private static ObjectId ResolveTargetType(Transaction tr, Database db,
            ObjectId existingTypeId, string qualifiedStructureId, string? typeDisplayName)
        {
            // Updating in place changes the shared type, so every wall or floor already using it
            // gets the new reference too.
            if (BimTypeRegistry.CheckReference(tr, existingTypeId, out var existingType) == BimTypeRegistry.TypeRefStatus.Valid)
            {
                // Setting the key overwrites any earlier reference held by this type.
                existingType!.Properties["Acustico.StructureId"] = new BimPropertyValue
                {
                    Kind = BimPropertyKind.Text,
                    TextValue = qualifiedStructureId
                };
                BimTypeRegistry.Save(tr, existingTypeId, existingType);
                return existingTypeId;
            }

            return FindOrCreateTypeForStructureId(tr, db, qualifiedStructureId, typeDisplayName);
        }

        /// <summary>
        /// Ricerca (riuso) o crea un BimType per il riferimento acustico indicato.
        /// Usa come chiave canonica la proprietà Text "Acustico.StructureId" del tipo.
        /// </summary>
        private static ObjectId FindOrCreateTypeForStructureId(Transaction tr, Database db,
            string qualifiedStructureId, string? typeDisplayName)
        {
            // This is a linear scan that loads each type; the first type whose key matches,
            // ignoring case, is reused, so duplicates are never merged.
            foreach (var (typeId, _, _) in BimTypeRegistry.GetAll(tr, db))
            {
                var tm = BimTypeRegistry.Load(tr, typeId);
                if (tm != null
                    && tm.Properties.TryGetValue("Acustico.StructureId", out var val)
                    && string.Equals(val.TextValue, qualifiedStructureId, StringComparison.OrdinalIgnoreCase))
                {
                    return typeId;
                }
            }

            // The display name is used only when a new type is created; a reused type keeps its
            // own name.
            string typeName = string.IsNullOrWhiteSpace(typeDisplayName)
                ? "Acustico: " + qualifiedStructureId
                : typeDisplayName!;
            var newTypeId = BimTypeRegistry.Create(tr, db, typeName,
                "Creato da AcousticAssignmentService per Acustico.StructureId=" + qualifiedStructureId);
            // Create does not set the key, so the new type must be loaded and saved again;
            // otherwise later lookups would not find it and would create it a second time.
            var newType = BimTypeRegistry.Load(tr, newTypeId);
            newType!.Properties["Acustico.StructureId"] = new BimPropertyValue
            {
                Kind = BimPropertyKind.Text,
                TextValue = qualifiedStructureId
            };
            BimTypeRegistry.Save(tr, newTypeId, newType);
            return newTypeId;
        }
    }
}
