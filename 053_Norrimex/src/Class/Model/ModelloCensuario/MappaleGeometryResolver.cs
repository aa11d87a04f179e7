using System.Collections.Generic;
using System.Linq;

namespace Norrimex.Class.Model.ModelloCensuario
{
    public sealed class MappaleGeometryResolver(
        List<AnGlobalArea> areeEstratto,
        List<AnGlobalArea> areeProposta,
        List<AnModCensRow> righeFrazionamento)
    {
        /// <summary>
        /// Null lists are replaced by empty ones so the lookups can always enumerate without null
        /// checks.
        /// </summary>
        private readonly List<AnGlobalArea> _estratto = areeEstratto ?? new List<AnGlobalArea>();
        private readonly List<AnGlobalArea> _proposta = areeProposta ?? new List<AnGlobalArea>();
        private readonly List<AnModCensRow> _righeFrazionamento = righeFrazionamento ?? new List<AnModCensRow>();

        /// <summary>
        /// Riga di frazionamento (se esiste) per l'identificativo dato: prima per numero definitivo,
        /// altrimenti una riga con operazione "V" il cui originario principale è l'identificativo.
        /// Null se nessuna riga corrisponde.
        /// </summary>
        public AnModCensRow? TrovaRigaFrazionamento(string identificativo)
        {
            if (string.IsNullOrEmpty(identificativo)) return default(AnModCensRow);
            // A match on the final number takes priority over a "V" row whose main origin matches.
            AnModCensRow? p = System.Linq.Enumerable.FirstOrDefault(_righeFrazionamento,
                r => string.Equals(r.Definitiva, identificativo, System.StringComparison.OrdinalIgnoreCase));
            if (p != null)
                return p;
            return System.Linq.Enumerable.FirstOrDefault(_righeFrazionamento, r => string.Equals(r.Operazione, "V", System.StringComparison.OrdinalIgnoreCase) && string.Equals(r.OrigPrinc, identificativo, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Area estratto (originale) dell'unità: per match diretto di
        /// <see cref="AnGlobalArea.Name"/> con <c>Identificativo.Numero</c>, altrimenti via
        /// <paramref name="unita"/>.ParticellaMadre
        /// </summary>
        public AnGlobalArea TrovaAreaEstratto(UnitaCatastale unita)
        {
            if (unita == null) return default(AnGlobalArea);
            // This match is exact and case-sensitive, unlike the case-insensitive lookups
            // elsewhere in this class.
            AnGlobalArea p = System.Linq.Enumerable.FirstOrDefault(_estratto, a => a.Name == unita.Identificativo.Numero);
            if (p != null)
                return p;
            if (!string.IsNullOrEmpty(unita.ParticellaMadre))
            {
                // Falls back to the parent parcel's area when the unit has no area of its own;
                // null if neither is found.
                p = System.Linq.Enumerable.FirstOrDefault(_estratto, a => a.Name == unita.ParticellaMadre);
            }
            return p;
        }

        /// <summary>
        /// La superficie nominale in mq dell'area estratto del mappale identificativo dato, null se
        /// non esiste in <see cref="_estratto"/>.
        /// </summary>
        public decimal? SuperficieNominaleOriginariaMq(string identificativo)
        {
            if (string.IsNullOrEmpty(identificativo)) return default(decimal?);
            AnGlobalArea b = System.Linq.Enumerable.FirstOrDefault(_estratto,
                a => string.Equals(a.Name, identificativo, System.StringComparison.OrdinalIgnoreCase));
            if (b == null)
                return default(decimal?);
            return (decimal)b.SuperficieNominale;
        }

        /// <summary>
        /// La superficie dichiarata dell'unita (mq), fonte di verita del censuario catastale.
        /// </summary>
        public static decimal SuperficieDichiarataMq(UnitaCatastale unita) {
            // Parcels read the land register area and buildings the building register area; a
            // missing register or value counts as 0.
            return unita == null ? 0.0m : unita.Tipo == TipoUnita.Particella ? unita.CensuarioTerreni?.SuperficieMq ?? 0.0m : unita.CensuarioFabbricati?.SuperficieCatastale ?? 0.0m;
        }

        /// <summary>
        /// La superficie dichiarata dell'unita; se l'unità non ha un'area estratto propria, riscalata
        /// sul rapporto superficie nominale/reale dell'area estratto della particella madre.
        /// </summary>
        public decimal SuperficieNominaleMq(UnitaCatastale unita)
        {
            decimal dichiarata = SuperficieDichiarataMq(unita);
            // A unit with its own extract area keeps its declared area unscaled.
            if (System.Linq.Enumerable.FirstOrDefault(
                _estratto, a => string.Equals(a.Name, unita.Identificativo.Numero, System.StringComparison.OrdinalIgnoreCase)
            ) != default(AnGlobalArea))
                return dichiarata;
            AnGlobalArea area = TrovaAreaEstratto(unita);
            // A missing area or a non-positive real area returns the declared value, which also
            // avoids dividing by zero.
            if (area == null || area.SuperficieReale <= 0.0)
                return dichiarata;
            // Example: declared 500, nominal 1000 and real 800 give 500 × 1000 / 800 = 625 sq m.
            return dichiarata * (decimal)area.SuperficieNominale /
                (decimal)area.SuperficieReale;
        }
    }
}
