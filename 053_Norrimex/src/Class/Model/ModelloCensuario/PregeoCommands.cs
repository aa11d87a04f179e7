/*
 * The AutoCAD commands here build sample cadastral dossiers, store them in the drawing and print
 * back a stored one. RilevanzaCatastaleResolver decides which operations of a dossier are dropped
 * and which single merge replaces each group of them. Every demo command follows the same path:
 * load the dossier through DwgPersistence, create one if nothing came back, add one operation with
 * its units, mark it confirmed and save it again. The resume command reads the same stored dossier
 * and lists its operations and resolved handles. The resolver does all its work in the
 * constructor, and its two public queries only read the collections built there.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrimex.Class.Model.ModelloCensuario
{

    /// <summary>
    /// Comandi AutoCAD per la gestione della pratica Pregeo.
    /// </summary>
    public static class PregeoCommands
    {
        /// <summary>
        /// Comando demo: crea una pratica con un frazionamento e la salva nel DWG.
        /// </summary>
        [CommandMethod("PREGEO_FRAZIONAMENTO_DEMO")]
        public static void FrazionamentoDemo()
        {
            // The active document supplies the Editor used below for all command-line output.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            // Carica pratica
            PraticaPregeo pratica = DwgPersistence.Load();
            // A null result from Load means no usable dossier, so a new one with fixed
            // municipality data is created; a loaded dossier keeps its own header and only gains
            // the new operation.
            pratica ??= new PraticaPregeo
            {
                CodiceComunale = "A509",
                DenominazioneComunale = "Avellino",
                Provincia = "AV",
                Tecnico = "Geom. Rossi Mario",
                Causale = "Frazionamento per vendita parziale"
            };

            // === UI origine ===
            UnitaCatastale particella = new()
            {
                Identificativo = new IdentificativoCatastale
                {
                    CodiceComunale = "A509",
                    Sezione = "",
                    Foglio = "012",
                    Numero = "00345"
                },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni
                {
                    Qualita = "Seminativo",
                    Classe = "2",
                    SuperficieCatastaleHa = 1.50m,
                    RedditoDominicale = 120.00m,
                    RedditoAgrario = 80.00m
                },
                AcadHandle = 0x1A3F // handle AutoCAD simulato
            };

            // === UI risultante (resta al venditore) ===
            UnitaCatastale particellaRimanente = new()
            {
                Identificativo = new IdentificativoCatastale
                {
                    CodiceComunale = "A509",
                    Sezione = "",
                    Foglio = "012",
                    Numero = "00345"
                },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni
                {
                    Qualita = "Seminativo",
                    Classe = "2",
                    SuperficieCatastaleHa = 0.80m,
                    RedditoDominicale = 64.00m,
                    RedditoAgrario = 42.67m
                }
            };

            // === UI derivate (vanno al compratore) ===
            UnitaCatastale nuovaParticella1 = new()
            {
                Identificativo = new IdentificativoCatastale
                {
                    CodiceComunale = "A509",
                    Sezione = "",
                    Foglio = "012",
                    Numero = "01001"
                },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni
                {
                    Qualita = "Seminativo",
                    Classe = "2",
                    SuperficieCatastaleHa = 0.45m,
                    RedditoDominicale = 36.00m,
                    RedditoAgrario = 24.00m
                }
            };

            // The derived units add up to the origin. Surfaces give 0.80 + 0.45 + 0.25 = 1.50,
            // dominical income 64 + 36 + 20 = 120 and agrarian income 42.67 + 24 + 13.33 = 80, so
            // the split neither creates nor loses area or income.
            UnitaCatastale nuovaParticella2 = new()
            {
                Identificativo = new IdentificativoCatastale
                {
                    CodiceComunale = "A509",
                    Sezione = "",
                    Foglio = "012",
                    Numero = "01002"
                },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni
                {
                    Qualita = "Seminativo",
                    Classe = "2",
                    SuperficieCatastaleHa = 0.25m,
                    RedditoDominicale = 20.00m,
                    RedditoAgrario = 13.33m
                }
            };

            // === Crea frazionamento ===
            var fraz = pratica.AggiungiFrazionamento(new[] { particella }, "Vendita lotto B e C");
            // The remaining parcel keeps the origin number 00345 and sits in the same list as the
            // two new numbers, so the list holds all three results of the split.
            fraz.ParticelleDerivate.AddRange(new[] { particellaRimanente, nuovaParticella1, nuovaParticella2 });
            // The flag goes with the remaining parcel placed in the derived list above.
            fraz.MantieniResiduo = true;

            // Conferma
            fraz.Stato = StatoOperazione.Confermata;

            // === Ditte e intestazioni ===
            pratica.Ditte["RSSMRA70A01A509X"] = new DittaCatastale
            {
                CodiceFiscale = "RSSMRA70A01A509X",
                Cognome = "Rossi",
                Nome = "Maria"
            };
            // Owners are keyed by the same fiscal code stored inside each record, and the
            // ownership lists below refer to them only by that code.
            pratica.Ditte["VRDBCA85M01A509Y"] = new DittaCatastale
            {
                CodiceFiscale = "VRDBCA85M01A509Y",
                Cognome = "Verdi",
                Nome = "Bianca"
            };

            // Venditore → unità rimanente
            pratica.Intestazioni[particellaRimanente.Id] = new List<IntestazioneDitta>
            {
                new() { CodiceFiscale = "RSSMRA70A01A509X" }
            };
            // Compratori → unità derivate
            pratica.Intestazioni[nuovaParticella1.Id] = new List<IntestazioneDitta>
            {
                new() { CodiceFiscale = "VRDBCA85M01A509Y" }
            };
            // Ownership lists are keyed by unit Id, so each derived unit gets its own list even
            // when the same buyer owns both.
            pratica.Intestazioni[nuovaParticella2.Id] = new List<IntestazioneDitta>
            {
                new() { CodiceFiscale = "VRDBCA85M01A509Y" }
            };

            // Valida
            var valid = pratica.Valida();
            // Validation runs after the operation and ownerships are complete; its errors and
            // warnings are only printed and do not stop the save below.
            ed.WriteMessage($"\nValidazione: {valid}");
            foreach (var e in valid.Errors)
                ed.WriteMessage($"\n  ERR: {e}");
            foreach (var w in valid.Warnings)
                ed.WriteMessage($"\n  WARN: {w}");

            // Salva nel DWG
            DwgPersistence.Save(pratica);
            // Printed after Save returns; the dossier is then made current for the session.
            ed.WriteMessage("\nPratica salvata nel DWG.");

            // Imposta come corrente
            PregeoSession.SetCurrent(pratica);
        }

        /// <summary>
        /// Comando demo: crea un accorpamento.
        /// </summary>
        [CommandMethod("PREGEO_ACCORPAMENTO_DEMO")]
        public static void AccorpamentoDemo()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // Same load-or-create step as the split demo, but a new dossier here gets no
            // technician or cause.
            PraticaPregeo pratica = DwgPersistence.Load();
            pratica ??= new PraticaPregeo
            {
                CodiceComunale = "A509",
                DenominazioneComunale = "Avellino",
                Provincia = "AV"
            };

            // First origin, 0.30 ha.
            UnitaCatastale origine1 = new()
            {
                Identificativo = new IdentificativoCatastale { CodiceComunale = "A509", Sezione = "", Foglio = "005", Numero = "00100" },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni { Qualita = "Vigneto", Classe = "1", SuperficieCatastaleHa = 0.30m }
            };

            // Second origin, 0.20 ha, on the same sheet as the first.
            UnitaCatastale origine2 = new()
            {
                Identificativo = new IdentificativoCatastale { CodiceComunale = "A509", Sezione = "", Foglio = "005", Numero = "00101" },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni { Qualita = "Vigneto", Classe = "1", SuperficieCatastaleHa = 0.20m }
            };

            // The merged unit holds 0.30 + 0.20 = 0.50 ha and reuses number 00100 of the first
            // origin.
            UnitaCatastale unita = new()
            {
                Identificativo = new IdentificativoCatastale { CodiceComunale = "A509", Sezione = "", Foglio = "005", Numero = "00100" },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni { Qualita = "Vigneto", Classe = "1", SuperficieCatastaleHa = 0.50m }
            };

            var acc = pratica.AggiungiAccorpamento(
                new[] { origine1, origine2 },
                unita,
                "Fusione lotti contigui");

            // The state is set before Save, so the stored copy carries the confirmed state.
            acc.Stato = StatoOperazione.Confermata;
            DwgPersistence.Save(pratica);
        }

        /// <summary>
        /// Comando demo: crea un'annessione.
        /// </summary>
        [CommandMethod("PREGEO_ANNESSIONE_DEMO")]
        public static void AnnessioneDemo()
        {
            // Building consistency in square metres; the same 45 is the area added to the parcel
            // below.
            const int SUPERFICIE = 45;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            PraticaPregeo pratica = DwgPersistence.Load();
            pratica ??= new PraticaPregeo
            {
                CodiceComunale = "A509",
                DenominazioneComunale = "Avellino",
                Provincia = "AV"
            };

            // Building sub-unit 001 of parcel 00200, with its consistency taken from SUPERFICIE.
            UnitaCatastale fabbricato = new()
            {
                Identificativo = new IdentificativoCatastale
                {
                    CodiceComunale = "A509",
                    Sezione = "",
                    Foglio = "010",
                    Numero = "00200",
                    Subalterno = "001"
                },
                Tipo = TipoUnita.Fabbricato,
                CensuarioFabbricati = new DatiCensuriFabbricati
                {
                    Categoria = "C/2",
                    Classe = "3",
                    Consistenza = SUPERFICIE,
                    UnitaMisura = "mq",
                    RenditaCatastale = 185.00m
                }
            };

            // The parcel as it stands before the annexation: 0.015 ha, which is 150 mq.
            UnitaCatastale particellaDerivata = new()
            {
                Identificativo = new IdentificativoCatastale
                {
                    CodiceComunale = "A509",
                    Sezione = "",
                    Foglio = "010",
                    Numero = "00201"
                },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni
                {
                    Qualita = "Ente Urbano",
                    SuperficieCatastaleHa = 0.015m // 150 mq
                }
            };

            // Aree superficie: originale 0.015, dopo annessione 0.015 + 45mq = 0.0195
            UnitaCatastale particellaDopoAnnessione = new()
            {
                Identificativo = new IdentificativoCatastale
                {
                    CodiceComunale = "A509",
                    Sezione = "",
                    Foglio = "010",
                    Numero = "00201"
                },
                Tipo = TipoUnita.Particella,
                CensuarioTerreni = new DatiCensuariTerreni
                {
                    Qualita = "Ente Urbano",
                    SuperficieCatastaleHa = 0.0195m // 0.015 + 45mq
                }
            };

            // The annexation is created with the parcel before annexation, and its result is then
            // replaced with the enlarged parcel. That parcel keeps number 00201 and grows from
            // 0.015 to 0.0195 ha, since 45 mq is 0.0045 ha.
            var ann = pratica.AggiungiAnnessione(fabbricato, particellaDerivata, "Demolizione e annessione");
            ann.UnitaRisultante = particellaDopoAnnessione;
            ann.SoppressioneCompletaFabbricato = true;
            ann.Stato = StatoOperazione.Confermata;
            DwgPersistence.Save(pratica);
        }

        /// <summary>
        /// Resume: legge la pratica dal DWG corrente alla ripresa sessione.
        /// </summary>
        [CommandMethod("PREGEO_RESUME")]
        public static void ResumePratica()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            // Exists is checked first, so a drawing with no dossier gets its own message instead
            // of the load-failure one.
            if (!DwgPersistence.Exists(doc))
            {
                ed.WriteMessage("\nNessuna pratica Pregeo trovata nel disegno.");
                return;
            }

            PraticaPregeo pratica = DwgPersistence.Load();
            // Reached when a dossier exists in the drawing but Load returns nothing.
            if (pratica == null)
            {
                ed.WriteMessage("\nErrore nel caricamento della pratica.");
                return;
            }

            ed.WriteMessage($"\nPratica caricata: {pratica.Id}");
            ed.WriteMessage($"\n  Comune: {pratica.DenominazioneComunale} ({pratica.CodiceComunale})");
            ed.WriteMessage($"\n  Operazioni: {pratica.Operazioni.Count}");
            ed.WriteMessage($"\n  Ultimo salvataggio: {pratica.DataUltimoSalvataggio:G}");

            // For each operation, prints the progressive number, type and state, then the origin
            // and result identifiers joined with commas.
            foreach (var op in pratica.Operazioni)
            {
                ed.WriteMessage($"\n  #{op.Progressivo} {op.Tipo} – {op.Stato}");
                ed.WriteMessage($"\n    Origini: {string.Join(", ", op.GetOrigini().Select(o => o.Identificativo))}");
                ed.WriteMessage($"\n    Risultanti: {string.Join(", ", op.GetRisultanti().Select(r => r.Identificativo))}");
            }

            // Risolvi handle AutoCAD
            var handles = DwgPersistence.ResolveHandles(pratica, doc.Database);
            // ResolveHandles is given the drawing database; only the count of what it returns is
            // printed.
            ed.WriteMessage($"\n  Handle risolti: {handles.Count}");

            ed.WriteMessage("\nAuto-save riattivato.");
        }

        [CommandMethod("DIAG_DIVIDENTI")]
        public static void CmdDiagDividenti()
        {
            // Shows the engine's diagnostic text in a WPF message box with a single OK button;
            // nothing is written to the command line.
            System.Windows.MessageBox.Show(
                Program.EngineMng.DiagnosticaDividenti(),
                "Diagnostica Dividenti",
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Information);
        }
    }

    /// <summary>
    /// Risolve la rilevanza catastale di ogni operazione confrontando gli
    /// identificativi con le aree reali dell'estratto.
    ///
    /// Le operazioni di supporto vengono soppresse. Per ogni gruppo di
    /// consolidamento resta un accorpamento significativo dalle vere madri
    /// reali verso il lotto che dà il nome al gruppo.
    /// </summary>
    public sealed class RilevanzaCatastaleResolver
    {
        /// <summary>
        /// Areas of the extract by name, compared case-insensitively. Areas without a name are
        /// skipped, and when names repeat only the first area is kept.
        /// </summary>
        private readonly Dictionary<string, AnGlobalArea> _areeReali;

        /// <summary>
        /// Null inputs become empty sequences, so the resolver is still built, with nothing to
        /// suppress and no merges.
        /// </summary>
        public RilevanzaCatastaleResolver(
            IEnumerable<OperazioneCatastale> operazioniOrdinate,
            IEnumerable<AnGlobalArea> areeEstratto)
        {
            _areeReali = (areeEstratto ?? Enumerable.Empty<AnGlobalArea>())
                .Where(a => !string.IsNullOrEmpty(a.Name))
                .GroupBy(a => a.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(),
                              StringComparer.OrdinalIgnoreCase);

            // Sorting by Progressivo fixes the order in which each group's operations are read,
            // which sets the order of the merged origins.
            var operazioni = (operazioniOrdinate ?? Enumerable.Empty<OperazioneCatastale>())
                .OrderBy(o => o.Progressivo).ToList();

            // Operazioni di supporto.
            foreach (var op in operazioni.Where(o => o.EOperazioneDiSupporto))
                _operazioniDiSupporto.Add(op.Id);

            // Gruppi di consolidamento: ogni gruppo diventa un solo accorpamento.
            foreach (var gruppo in operazioni
                .Where(o => o.EOperazioneDiSupporto && !string.IsNullOrEmpty(o.GruppoConsolidamento))
                .GroupBy(o => o.GruppoConsolidamento!, StringComparer.OrdinalIgnoreCase))
            {
                // gruppoConsolidamento IS the real physical lot name.
                var idLottoReale = gruppo.Key;

                // The group key is used as the name of the real lot, and the last operation of
                // this sorted list gives the merge its progressive.
                var sequenza = gruppo.OrderBy(o => o.Progressivo).ToList();

                // Nodi del gruppo: vera madre se è reale nell'estratto.
                var madriGruppo = new Dictionary<string, UnitaCatastale>(StringComparer.OrdinalIgnoreCase);
                // Every origin and result of every operation in the group is examined; a mother
                // met several times is added only once.
                foreach (var op in sequenza)
                foreach (var u in op.GetOrigini().Concat(op.GetRisultanti()))
                {
                    // Units without an identifier or number are skipped, which lets VeraMadreReale
                    // read the number without a null check.
                    if (u?.Identificativo?.Numero == null)
                        continue;
                    // A unit whose number is a real area counts as itself; otherwise its
                    // ParticellaMadre is tried. For example, a unit numbered 9001 with mother
                    // 00100 resolves to 00100 when 00100 is not itself an area but its mother is.
                    var m = VeraMadreReale(u);
                    // The candidate must itself be an area of the extract; empty or missing
                    // mothers are dropped, and the unit is rebuilt from the area data rather than
                    // taken from the operation.
                    if (!string.IsNullOrEmpty(m) && !madriGruppo.ContainsKey(m) &&
                        _areeReali.TryGetValue(m, out var area))
                        madriGruppo[m] = CostruisciUnitaDaArea(area);
                }

                // A group with no real mother produces no merge, yet its operations stay in the
                // suppressed set.
                if (madriGruppo.Count == 0)
                    continue;

                var qualificate = madriGruppo.Values.ToList();

                // The lot named by the group key, if it is among the mothers; mother keys are
                // unique, so at most one matches.
                var lottoReale = qualificate.FirstOrDefault(u =>
                    string.Equals(u.Identificativo.Numero, idLottoReale, StringComparison.OrdinalIgnoreCase));

                // The surface in square metres comes from that lot alone, and only when the lot is
                // missing or has no land data is it the sum of all mothers. For example, mothers
                // 00100 of 3000 mq and 00101 of 2000 mq with key 00100 give 3000; with key 00999
                // they give 5000.
                decimal superficieLotto = lottoReale?.CensuarioTerreni?.SuperficieMq
                                          ?? qualificate.Sum(u => u.CensuarioTerreni?.SuperficieMq ?? 0m);

                // Without the lot, the result gets an identifier with empty municipality, section
                // and sheet and the group key as number. Its quality and class stay null and its
                // type defaults to parcel. The surface is divided by 10,000 for the hectare field,
                // so 5000 gives 0.5.
                var unitaRisultante = new UnitaCatastale
                {
                    Identificativo = lottoReale?.Identificativo ?? new IdentificativoCatastale
                    {
                        CodiceComunale = "",
                        Sezione = "",
                        Foglio = "",
                        Numero = idLottoReale
                    },


                    Tipo = lottoReale?.Tipo ?? TipoUnita.Particella,
                    ParticellaMadre = lottoReale?.ParticellaMadre,
                    CensuarioTerreni = new DatiCensuariTerreni
                    {
                        Qualita = lottoReale?.CensuarioTerreni?.Qualita,
                        QualitaCode = lottoReale?.CensuarioTerreni?.QualitaCode,
                        Classe = lottoReale?.CensuarioTerreni?.Classe,
                        SuperficieCatastaleHa = superficieLotto / 10_000m
                    }
                };

                // The merge takes the progressive of the last operation in the group, which is how
                // SignificativaEquivalente finds it later. Its note records the group key and the
                // count and types of the operations it replaces.
                _operazioniSignificative.Add(new Accorpamento
                {
                    Progressivo = sequenza.Last().Progressivo,
                    UnitaOrigine = qualificate,
                    UnitaRisultante = unitaRisultante,
                    Note = $"Consolidata dal gruppo '{idLottoReale}' " +
                           $"({sequenza.Count} operazioni di supporto: " +
                           $"{string.Join(", ", sequenza.Select(o => o.Tipo))})"
                });
            }
        }

        // Operazioni di supporto da escludere e accorpamenti che le sostituiscono.
        private readonly HashSet<Guid> _operazioniDiSupporto = new();
        /// <summary>
        /// Both collections are filled only by the constructor; their initializers run before the
        /// constructor body even though they are declared after it.
        /// </summary>
        private readonly List<Accorpamento> _operazioniSignificative = new();


        /// <summary>
        /// The match is by operation Id, so only operations flagged as support when the resolver
        /// was built are suppressed.
        /// </summary>
        public bool DaSopprimere(OperazioneCatastale op) => _operazioniDiSupporto.Contains(op.Id);

        /// <summary>
        /// The match is by progressive only, so any operation sharing the progressive of a group's
        /// last member gets that merge. When two merges share a progressive, the first one added
        /// wins, and null is returned when none matches.
        /// </summary>
        public Accorpamento? SignificativaEquivalente(OperazioneCatastale op) =>
            _operazioniSignificative.FirstOrDefault(s => s.Progressivo == op.Progressivo);

        /// <summary>
        /// True only for a non-empty number naming an area of the extract, ignoring case.
        /// </summary>
        private bool EIdentificativoReale(string numero)
            => !string.IsNullOrEmpty(numero) && _areeReali.ContainsKey(numero);

        /// <summary>
        /// Falls back to ParticellaMadre without checking it, so the result may be null or empty;
        /// the caller filters that out.
        /// </summary>
        private string VeraMadreReale(UnitaCatastale unita)
            => EIdentificativoReale(unita.Identificativo.Numero)
                ? unita.Identificativo.Numero
                : unita.ParticellaMadre;

        /// <summary>
        /// The type comes from the area's Type, or from Natura when Type is null. Text containing
        /// "fabbric" in any case makes a building with no land data. Otherwise the quality name and
        /// code are copied when present, and the nominal surface is divided by 10,000, so 1500
        /// gives 0.15.
        /// </summary>
        private static UnitaCatastale CostruisciUnitaDaArea(AnGlobalArea area) => new()
        {
            Identificativo = new IdentificativoCatastale
            {
                CodiceComunale = "",
                Sezione = "",
                Foglio = "",
                Numero = area.Name
            },
            Tipo = (area.Type ?? area.Natura ?? "").ToLowerInvariant().Contains("fabbric")
                                        ? TipoUnita.Fabbricato
                                        : TipoUnita.Particella,

            ParticellaMadre = area.PartMadre,
            CensuarioTerreni = (area.Type ?? area.Natura ?? "").ToLowerInvariant().Contains("fabbric")
                ? null
                : new DatiCensuariTerreni
                {
                    Qualita = area.Qualita?.Name,
                    QualitaCode = area.Qualita?.Value?.ToString(),
                    Classe = area.Classe,
                    SuperficieCatastaleHa = (decimal)area.SuperficieNominale / 10_000m
                }
        };
    }
}
