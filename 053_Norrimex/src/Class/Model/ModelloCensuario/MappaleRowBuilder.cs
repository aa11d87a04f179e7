using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Costruisce le righe del modello censuario (O, S, V, C) per le operazioni catastali.
    /// </summary>
    internal static class MappaleRowBuilder
    {
        /// <summary>
        /// Accorpamento: una riga O + S per ciascuna unità sorgente diversa dalla ricevente, risolta
        /// secondo <see cref="OperazioneChainResolver.RisolviRadice"/>. Se una sorgente coincide con
        /// il risultante, si emettono la sua riga O e la riga V del risultante; altrimenti il
        /// risultante è una costituzione «C» con la somma delle superfici delle sorgenti.
        /// </summary>
        public static IEnumerable<AnModCensRow> PerAccorpamento(
            Accorpamento acc,
            MappaleGeometryResolver geo,
            LottiAllocator lotti,
            OperazioneChainResolver catene)
        {
            UnitaCatastale risultante = acc.UnitaRisultante;
            if (risultante == null) yield break;

            string idLotto = risultante.Identificativo.Numero;
            string lettera = lotti.LetteraPer(idLotto);

            // Sorting by number without regard to case makes the row order stable whatever order
            // the origins arrive in.
            List<UnitaCatastale> sorgenti = acc.GetOrigini()
                .OrderBy(u => u.Identificativo.Numero, StringComparer.OrdinalIgnoreCase)
                .ToList();

            // 1) Sorgente che coincide con il mappale risultante: diventa la ricevente.
            UnitaCatastale riceventeGrezza = sorgenti
                .FirstOrDefault(u => string.Equals(u.Identificativo.Numero, idLotto, StringComparison.OrdinalIgnoreCase));

            int contributoCentiare = 0;

            // 2) Ciascuna altra sorgente: riga O della radice e riga S dell'unità.
            foreach (UnitaCatastale orig in sorgenti.Where(u => !ReferenceEquals(u, riceventeGrezza)))
            {
                UnitaCatastale radice = catene.RisolviRadice(orig);
                decimal nominale = geo.SuperficieNominaleMq(radice);
                AnModCensRow frazOrig = geo.TrovaRigaFrazionamento(radice.Identificativo.Numero);
                AnModCensRow rigaOrig = RigaOriginale(radice, nominale, frazOrig);
                yield return rigaOrig;
                yield return RigaSoppressa(orig, lettera, idLotto);

                // Each contribution is read from the O row actually emitted, so an area inherited
                // from the frazionamento row counts instead of the nominal one.
                contributoCentiare += SuperficieMqIntera(rigaOrig);
            }

            if (riceventeGrezza != null)
            {
                // 3) Riga O della ricevente e riga V del risultante con la superficie della ricevente più i contributi delle altre sorgenti.
                UnitaCatastale radice = catene.RisolviRadice(riceventeGrezza);
                decimal nominale = geo.SuperficieNominaleMq(radice);
                AnModCensRow frazOrig = geo.TrovaRigaFrazionamento(radice.Identificativo.Numero);
                AnModCensRow rigaRicevente = RigaOriginale(radice, nominale, frazOrig);
                yield return rigaRicevente;

                // The V row carries the receiving unit's own area plus the other sources'
                // contributions summed above.
                yield return RigaVariataDaCentiare(risultante, SuperficieMqIntera(rigaRicevente) + contributoCentiare, lettera, idLotto);
            }
            else
            {
                // 3') Nessuna ricevente: costituzione «C» con la somma dei contributi.
                yield return RigaCostituitaDaCentiare(risultante, contributoCentiare, lettera, idLotto);
            }
        }

        /// <summary>
        /// Annessione: riga O + S del fabbricato risolto fino alla radice (quota intera se completa);
        /// riga O della particella ricevente + riga V del risultante con superficie = contributo + quota.
        /// </summary>
        public static IEnumerable<AnModCensRow> PerAnnessione(
            Annessione ann,
            MappaleGeometryResolver geo,
            LottiAllocator lotti,
            OperazioneChainResolver catene)
        {
            if (ann.FabbricatoOrigine == null || ann.ParticellaRicevente == null || ann.UnitaRisultante == null)
                yield break;

            string idLotto = ann.UnitaRisultante.Identificativo.Numero;
            string lettera = lotti.LetteraPer(idLotto);

            // Fabbricato del quale si annette la porzione
            UnitaCatastale radFab = catene.RisolviRadice(ann.FabbricatoOrigine);
            decimal mqFab = geo.SuperficieNominaleMq(radFab);
            AnModCensRow frazFab = geo.TrovaRigaFrazionamento(radFab.Identificativo.Numero);

            AnModCensRow rigaOFabbricato = RigaOriginale(radFab, mqFab, frazFab);
            yield return rigaOFabbricato;

            int contributoFabbricatoCentiare;
            if (ann.SoppressioneCompletaFabbricato)
            {
                // Riga S a superficie 0.00
                yield return RigaSoppressa(ann.FabbricatoOrigine, lettera, idLotto);
                // With full suppression the whole building area, as shown on its O row, passes to
                // the resulting parcel.
                contributoFabbricatoCentiare = SuperficieMqIntera(rigaOFabbricato);
            }
            else
            {
                // Riga V con superficie rimanente (nominale − porzione annessa)
                decimal mqRim = MappaleGeometryResolver.SuperficieDichiarataMq(ann.FabbricatoOrigine);
                AnModCensRow rigaVFabbricato = RigaVariata(ann.FabbricatoOrigine, mqRim, lettera, idLotto);
                yield return rigaVFabbricato;
                // The annexed portion is the original area minus the remaining one, both taken
                // after the rows are formatted, e.g. 1200 − 950 = 250 m²; a remaining area larger
                // than the original gives a negative contribution.
                contributoFabbricatoCentiare = SuperficieMqIntera(rigaOFabbricato) - SuperficieMqIntera(rigaVFabbricato);
            }

            // Particella ricevente - riga O + riga V del risultante
            UnitaCatastale radRic = catene.RisolviRadice(ann.ParticellaRicevente);
            decimal mqRic = geo.SuperficieNominaleMq(radRic);
            AnModCensRow frazRic = geo.TrovaRigaFrazionamento(radRic.Identificativo.Numero);

            AnModCensRow rigaORicevente = RigaOriginale(radRic, mqRic, frazRic);
            yield return rigaORicevente;

            // Superficie del risultante = contributo fabbricato + superficie ricevente
            int sommaCentiare = contributoFabbricatoCentiare + SuperficieMqIntera(rigaORicevente);
            yield return RigaVariataDaCentiare(ann.UnitaRisultante, sommaCentiare, lettera, idLotto);
        }

        /// <summary>
        /// Trasformazione: riga O + V della unità trasformata (nuove qualità/classe).
        /// </summary>
        public static IEnumerable<AnModCensRow> PerTrasformazione(
            Trasformazione tr,
            MappaleGeometryResolver geo,
            OperazioneChainResolver catene)
        {
            if (tr.UnitaOriginale == null || tr.UnitaTrasformata == null) yield break;

            UnitaCatastale rad = catene.RisolviRadice(tr.UnitaOriginale);
            decimal mq = geo.SuperficieNominaleMq(rad);
            AnModCensRow frac = geo.TrovaRigaFrazionamento(rad.Identificativo.Numero);

            yield return RigaOriginale(rad, mq, frac);
            // The V row keeps the nominal area of the root, so a transformation never changes the
            // area.
            AnModCensRow rigaV = BuildRow("V", tr.UnitaTrasformata, mq);
            // The quality depends on the type of the original unit, not the transformed one: a
            // former land parcel gets "000", anything else "282", and the class is always cleared.
            rigaV.Qualita = tr.UnitaOriginale.Tipo == TipoUnita.Particella ? "000" : "282";
            rigaV.Classe = "";
            yield return rigaV;
        }

        /// <summary>
        /// Variazione di qualità: riga O + V della unità variata (nuova qualità, e classe se presente).
        /// </summary>
        public static IEnumerable<AnModCensRow> PerVariazioneQualita(
            VariazioneQualita variazione,
            MappaleGeometryResolver geo,
            OperazioneChainResolver catene)
        {
            if (variazione.UnitaOriginale == null || variazione.UnitaVariata == null) yield break;

            UnitaCatastale rad = catene.RisolviRadice(variazione.UnitaOriginale);
            decimal mq = geo.SuperficieNominaleMq(rad);
            AnModCensRow frac = geo.TrovaRigaFrazionamento(rad.Identificativo.Numero);
            yield return RigaOriginale(rad, mq, frac);

            decimal mqV = MappaleGeometryResolver.SuperficieDichiarataMq(variazione.UnitaVariata);
            // Unlike the O row, the V row uses the declared area of the varied unit, so the two
            // rows may differ in area.
            yield return BuildRow("V", variazione.UnitaVariata, mqV);
        }

        /// <summary>
        /// Tipo Mappale per «Variazione»: una riga O del mappale principale con la superficie nominale
        /// originaria dell'estratto di mappa (oppure, in mancanza, la somma della superficie del mappale
        /// e dei fabbricati annessi, con avviso) e la sua copia come riga V.
        /// </summary>
        public static IEnumerable<AnModCensRow> PerMappaleVariazione(
            UnitaCatastale principale,
            IEnumerable<Annessione> annessioniRilevanti,
            MappaleGeometryResolver geo,
            out List<string> avvisi)
        {
            avvisi = new List<string>();
            // The out list is assigned before this early return, so callers always get a non-null
            // warning list.
            if (principale == null) return Enumerable.Empty<AnModCensRow>();
            string id = principale.Identificativo.Numero;

            decimal nominale;
            // The original nominal area from the map extract wins when present; the summed
            // fallback below is used only when it is absent and always adds a warning.
            decimal? nominaleOriginariaEstratto = geo.SuperficieNominaleOriginariaMq(id);
            if (nominaleOriginariaEstratto.HasValue)
            {
                nominale = nominaleOriginariaEstratto.Value;
            }
            else
            {
                // Fallback dichiarato: somma delle nominali dei fabbricati annessi rilevanti.
                decimal daPlanimetria = geo.SuperficieNominaleMq(principale);
                // A null list of annexations counts as empty, and annexations without a building
                // add nothing.
                decimal sommaAnnessi = (annessioniRilevanti ?? Enumerable.Empty<Annessione>())
                                .Select(a => a.FabbricatoOrigine)
                                .Where(f => f != null)
                                .Sum(f => geo.SuperficieNominaleMq(f));
                nominale = daPlanimetria + sommaAnnessi;
                avvisi.Add(
                    $"Tipo Mappale per Variazione: superficie nominale non trovata nell'estratto di mappa " +
                    $"per l'identificativo '{id}'; superficie ricostruita per somma (residua + " +
                    $"fabbricati annessi = {nominale} mq). Verificare manualmente contro il dato " +
                    $"depositato al Catasto prima dell'invio a Pregeo: la somma di valori già arrotondati al mq può discostarsi di 1 mq dal dato nominale ufficiale.");
            }

            // No frazionamento row is passed, so the O row always keeps the area computed above.
            AnModCensRow originale = RigaOriginale(principale, nominale, null);
            originale.Qualita = "282";
            originale.Classe = "";
            // The V row is a field-by-field copy of the O row, so both rows carry the same area,
            // quality and class.
            var varianti = new List<AnModCensRow> { originale, ClonaComeVariata(originale) };
            return varianti;
        }


        // ───────── helper di riga 

        /// <summary>Riga O con superficie dell'unità, eventualmente ereditata dalla riga di frazionamento.</summary>
        private static AnModCensRow RigaOriginale(UnitaCatastale unita, decimal superficieMq, AnModCensRow rigaFrazionamento)
        {
            AnModCensRow row = BuildRow("O", unita, superficieMq);
            EreditaDaFrazionamento(row, rigaFrazionamento);
            return row;
        }

        private static AnModCensRow RigaSoppressa(UnitaCatastale unita, string lottiProvv, string lottiDef)
        {
            AnModCensRow row = BuildRow("S", unita, decimal.Zero);
            row.LottiProvv = lottiProvv;
            row.LottiDef = lottiDef;
            return row;
        }

        private static AnModCensRow RigaVariata(UnitaCatastale unita, decimal superficieMq, string lottiProvv, string lottiDef)
        {
            AnModCensRow row = BuildRow("V", unita, superficieMq);
            row.LottiProvv = lottiProvv;
            row.LottiDef = lottiDef;
            return row;
        }

        /// <summary>
        /// The row is rebuilt from the principal number rather than shared, so later edits to one
        /// row do not change the other.
        /// </summary>
        private static AnModCensRow ClonaComeVariata(AnModCensRow origine) =>
            new AnModCensRow(origine.OrigPrinc)
            {
                Operazione = "V",
                OrigPrinc = origine.OrigPrinc,
                OrigSub = origine.OrigSub,
                Provv = origine.Provv,
                Definitiva = origine.Definitiva,
                Ha = origine.Ha,
                Aa = origine.Aa,
                Ca = origine.Ca,
                Natura = origine.Natura,
                Qualita = origine.Qualita,
                Classe = origine.Classe,
                LottiProvv = origine.LottiProvv,
                LottiDef = origine.LottiDef
            };

        /// <summary>
        /// Rebuilds the whole area in square metres from the padded text fields, e.g. "00001",
        /// "23", "45" gives 10000 + 2300 + 45 = 12345. Ha, Aa and Ca must all be parsable integers;
        /// an empty or null field throws here.
        /// </summary>
        private static int SuperficieMqIntera(AnModCensRow row) =>
            (int.Parse(row.Ha) * 10000) + (int.Parse(row.Aa) * 100) + int.Parse(row.Ca);

        /// <summary>
        /// Riga V con superficie espressa in centiare, conservando qualità/classe dell'unità risultante.
        /// </summary>
        private static AnModCensRow RigaVariataDaCentiare(UnitaCatastale unita, int centiare, string lottiProvv, string lottiDef)
        {
            AnModCensRow row = new AnModCensRow(unita.Identificativo.Numero);
            row.Operazione = "V";
            row.OrigPrinc = unita.Identificativo.Numero;
            row.OrigSub = unita.Identificativo.Subalterno ?? "";
            row.LottiProvv = lottiProvv;
            row.LottiDef = lottiDef;

            SuperficieCatastale catastale = SuperficieCatastale.FromCentiare(centiare);
            row.Ha = catastale.Ha.ToString("D5");
            row.Aa = catastale.Aa.ToString("D2");
            row.Ca = catastale.Ca.ToString("D2");
            row.Natura = "SN";
            ImpostaQualitaClasse(row, unita);
            return row;
        }

        private static AnModCensRow RigaCostituitaDaCentiare(UnitaCatastale risultante, int centiare, string provvisorio, string definitivo)
        {
            // A C row has no original identifier: only the provisional and definitive ones are
            // set.
            AnModCensRow row = new AnModCensRow();
            row.Operazione = "C";
            row.OrigSub = "";
            row.Provv = provvisorio;
            row.Definitiva = definitivo;

            SuperficieCatastale catastale = SuperficieCatastale.FromCentiare(centiare);
            row.Ha = catastale.Ha.ToString("D5");
            row.Aa = catastale.Aa.ToString("D2");
            row.Ca = catastale.Ca.ToString("D2");
            row.Natura = "SN";
            ImpostaQualitaClasse(row, risultante);
            return row;
        }

        private static AnModCensRow BuildRow(string codiceOperazione, UnitaCatastale unita, decimal superficieMq)
        {
            if (unita == null) throw new ArgumentNullException(nameof(unita));
            AnModCensRow row = new AnModCensRow(unita.Identificativo.Numero);
            row.Operazione = codiceOperazione;
            row.OrigPrinc = unita.Identificativo.Numero;
            row.OrigSub = unita.Identificativo.Subalterno ?? "";

            // The code is compared without regard to case; an S row always shows zero area and
            // leaves nature, quality and class unset.
            if (string.Equals(codiceOperazione, "S", StringComparison.OrdinalIgnoreCase))
            {
                row.Ha = "00000";
                row.Aa = "00";
                row.Ca = "00";
                return row; // riga S: superficie 0.00, classificazione non valorizzata
            }

            // The area is converted from square metres to hectares, ares and centiares, then
            // padded to 5, 2 and 2 digits.
            SuperficieCatastale cat = SuperficieCatastale.FromMetriQuadri(superficieMq);
            row.Ha = cat.Ha.ToString("D5");
            row.Aa = cat.Aa.ToString("D2");
            row.Ca = cat.Ca.ToString("D2");
            row.Natura = "SN";
            ImpostaQualitaClasse(row, unita);
            return row;
        }

        /// <summary>
        /// Qualità e classe dal censuario terreni; fabbricato = qualità «282», classe vuota.
        /// Qualità numerica oltre 129 → classe vuota.
        /// </summary>
        private static void ImpostaQualitaClasse(AnModCensRow row, UnitaCatastale unita)
        {
            if (unita.Tipo == TipoUnita.Fabbricato)
            {
                row.Qualita = "282";
                row.Classe = "";
                return;
            }
            // A land unit without a land register, or a unit of another type, leaves quality and
            // class as they were.
            if (unita.Tipo == TipoUnita.Particella && unita.CensuarioTerreni != null)
            {
                // The coded quality is preferred over the descriptive one; a missing value gives
                // an empty quality.
                string q = unita.CensuarioTerreni.QualitaCode ?? unita.CensuarioTerreni.Qualita ?? "";
                row.Qualita = q;
                // Only a numeric quality above 129 empties the class; a non-numeric quality keeps
                // the class from the register.
                row.Classe = int.TryParse(q, out int qNum) && qNum > 129 ? "" : unita.CensuarioTerreni.Classe ?? "";
            }
        }

        private static void EreditaDaFrazionamento(AnModCensRow row, AnModCensRow rigaFrazionamento)
        {
            if (rigaFrazionamento == null) return;
            row.Ha = rigaFrazionamento.Ha;
            row.Aa = rigaFrazionamento.Aa;
            row.Ca = rigaFrazionamento.Ca;
            row.Qualita = rigaFrazionamento.Qualita;
            row.Classe = rigaFrazionamento.Classe;
            // Nature is taken over only when the frazionamento row has one, so the "SN" set by the
            // row builder stays otherwise.
            if (!string.IsNullOrEmpty(rigaFrazionamento.Natura)) row.Natura = rigaFrazionamento.Natura;
        }
    }

    /// <summary>
    /// Risolve la «catena di origine» di un'unità: un'unità prodotta da una Trasformazione o da una
    /// VariazioneQualita viene ricondotta all'unità originale da cui deriva (es. "1/s3" ← "1/s2").
    /// </summary>
    internal sealed class OperazioneChainResolver
    {
        private readonly Dictionary<string, OperazioneCatastale> _produttorePerIdentificativo = new(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<Guid> _operazioniDaSopprimere = new();

        /// <param name="operazioniOrdinatePerProgressivo">Tutte le operazioni della formulazione, dalla più antica.</param>
        public OperazioneChainResolver(IEnumerable<OperazioneCatastale> operazioniOrdinatePerProgressivo)
        {
            var elenco = operazioniOrdinatePerProgressivo?.ToList() ?? new List<OperazioneCatastale>();
            foreach (OperazioneCatastale op in elenco)
            {
                string? idProdotto = op switch
                {
                    Trasformazione t => t.UnitaTrasformata?.Identificativo?.Numero,
                    VariazioneQualita v => v.UnitaVariata?.Identificativo?.Numero,
                    _ => null
                };
                // A later operation producing the same identifier overwrites the earlier entry, so
                // the map keeps the last producer in the order received; that is why the input
                // must be sorted from the oldest.
                if (!string.IsNullOrEmpty(idProdotto)) _produttorePerIdentificativo[idProdotto!] = op;
            }
            // Un'operazione che usa come origine un'unità prodotta da un'operazione precedente
            // rende quest'ultima da sopprimere.
            foreach (var op in elenco) foreach (string? idOri in IdentificativiOrigine(op))
                if (!string.IsNullOrEmpty(idOri) && _produttorePerIdentificativo.TryGetValue(idOri!, out var precedente) && precedente.Progressivo < op.Progressivo && precedente.Id != op.Id)
                    _operazioniDaSopprimere.Add(precedente.Id);
        }

        /// <summary>True se l'operazione produce un'unità usata come origine da un'operazione successiva.</summary>
        public bool DaSopprimere(OperazioneCatastale op) => _operazioniDaSopprimere.Contains(op.Id);

        /// <summary>
        /// Segue la catena di produttori delle unità di origine finché il produttore è una
        /// Trasformazione/VariazioneQualita, e restituisce l'unità-radice da citare come origine.
        /// </summary>
        public UnitaCatastale RisolviRadice(UnitaCatastale unita)
        {
            // A null unit is handed back unchanged.
            if (unita == null) return unita!;
            var visitate = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            UnitaCatastale corrente = unita;
            // The visited set stops the walk if producers form a cycle (an original id that leads
            // back to an id already seen); the unit reached at that point is returned instead of
            // looping forever.
            while (
                _produttorePerIdentificativo.TryGetValue(corrente.Identificativo.Numero, out var produttore) &&
                visitate.Add(corrente.Identificativo.Numero))
            {
                UnitaCatastale? origine = produttore switch
                {
                    Trasformazione t      => t.UnitaOriginale,
                    VariazioneQualita v   => v.UnitaOriginale,
                    _ => null
                };
                if (origine == null) break;
                corrente = origine;
            }
            return corrente;
        }

        private static IEnumerable<string?> IdentificativiOrigine(OperazioneCatastale op)
        {
            switch (op)
            {
                case Annessione ann:
                    yield return ann.FabbricatoOrigine?.Identificativo?.Numero;
                    yield return ann.ParticellaRicevente?.Identificativo?.Numero;
                    break;
                case Accorpamento acc:
                    foreach (var u in acc.UnitaOrigine) yield return u?.Identificativo?.Numero;
                    break;
                case Trasformazione tr:
                    yield return tr.UnitaOriginale?.Identificativo?.Numero;
                    break;
                case VariazioneQualita vq:
                    yield return vq.UnitaOriginale?.Identificativo?.Numero;
                    break;
            }
        }
    }
}
