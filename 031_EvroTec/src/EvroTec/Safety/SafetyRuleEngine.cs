/*
 * Turns one BIM entity's geometry into a safety assessment made of risk codes, PPE, collective
 * measures, normative references, a severity and a readable context line. Evaluate looks up the
 * baseline profile for the element type and takes the top elevation as base plus height. From that
 * value and the geometry it classifies fall height, roof slope and confined space. These classes
 * feed the Build methods, each of which starts from the profile's baseline and adds or replaces
 * entries. The activeRisks list from BuildActiveRisks is passed on to the PPE, norm and severity
 * steps. All helpers are static and share no state, so the result depends only on the geometry and
 * its profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Safety
{
    /// <summary>
    /// Motore regole sicurezza BIM: valuta i dati geometrici per generare una checklist
    /// completa con rischi, DPI, misure collettive e riferimenti normativi.
    /// </summary>
    public sealed class SafetyRuleEngine
    {
        /// <summary>
        /// Valuta un'entità BIM e restituisce la checklist sicurezza completa.
        /// </summary>
        public SafetyRuleResult Evaluate(BimEntityGeometry geometry)
        {
            // A null geometry is rejected up front; the remaining fields are used as given, with
            // no range checks.
            if (geometry == null)
                throw new ArgumentNullException(nameof(geometry));

            // The profile lookup is keyed by the raw type name, while the type predicates below
            // compare the same string without regard to letter case.
            var profile = SafetyProfiles.Get(geometry.ElementTypeName);

            // Quota sommità reale: base + altezza dell'entità
            double absoluteTopElevation = geometry.BaseElevationM + geometry.EntityHeightM;

            // Classification uses the unrounded top elevation, with inclusive upper bounds: 2.0 is
            // None, 4.0 is Low and 10.0 is High. For example, base 3.0 plus height 3.2 gives 6.2,
            // which is High, and 4.004 is High although it is reported as 4.0.
            FallHeightClass fallClass = ClassifyFallHeight(absoluteTopElevation);
            // Only types whose name starts with Roof get a slope class; every other type is
            // RoofRiskClass.None whatever its slope.
            RoofRiskClass roofClass = IsRoofType(geometry.ElementTypeName)
                ? ClassifyRoofRisk(geometry.SlopeDegrees)
                : RoofRiskClass.None;

            // Confinement applies only to Room entities, so a wall or floor with a small volume is
            // never treated as confined.
            bool isConfinedSpace = IsRoomType(geometry.ElementTypeName)
                && IsConfinedSpace(geometry.VolumeM3, geometry.OpeningsCount);

            // Calcola rischi attivi
            var activeRisks = BuildActiveRisks(profile.BaselineRisks, geometry.ElementTypeName,
                absoluteTopElevation, fallClass, roofClass, geometry.AreaM2,
                geometry.EntityHeightM, isConfinedSpace);

            // Calcola DPI richiesti
            var requiredDpi = BuildRequiredDpi(profile.BaselineDpi, fallClass, roofClass,
                isConfinedSpace, activeRisks);

            // Calcola misure collettive
            var requiredCollective = BuildRequiredCollective(profile.BaselineCollective,
                fallClass, roofClass, geometry.AreaM2);

            // Calcola riferimenti normativi
            var triggeredNorms = BuildTriggeredNorms(profile.ApplicableNorms, fallClass,
                roofClass, isConfinedSpace, geometry.EntityHeightM, activeRisks);

            // Severità complessiva
            var severity = CalculateSeverity(fallClass, roofClass, isConfinedSpace, activeRisks);

            // Fase primaria
            var primaryPhase = profile.AssociatedPhases.Count > 0
                ? profile.AssociatedPhases[0]
                : WorkPhaseType.PH30_OpereStrutturali;

            // Contesto BIM per la check-list
            string bimContext = BuildBimContext(geometry, absoluteTopElevation, roofClass, isConfinedSpace);

            // Elevation and area are rounded to two decimals only for output, and slope is passed
            // unrounded. The primary phase is the profile's first phase, or PH30_OpereStrutturali
            // when the profile lists none.
            return new SafetyRuleResult(
                entityHandle: geometry.EntityHandle,
                entityTypeName: geometry.ElementTypeName,
                levelName: geometry.LevelName,
                absoluteTopElevationM: Math.Round(absoluteTopElevation, 2),
                fallHeightClass: fallClass,
                roofRiskClass: roofClass,
                roofSlopeDegrees: geometry.SlopeDegrees,
                areaM2: Math.Round(geometry.AreaM2, 2),
                isConfinedSpace: isConfinedSpace,
                overallSeverity: severity,
                primaryPhase: primaryPhase,
                activeRisks: activeRisks,
                requiredDpi: requiredDpi,
                requiredCollective: requiredCollective,
                triggeredNorms: triggeredNorms,
                bimContext: bimContext
            );
        }

        // ---------------------------------------------------------------
        // Metodi interni
        // ---------------------------------------------------------------

        // Soglie di altezza: 2 m, 4 m, 10 m
        internal static FallHeightClass ClassifyFallHeight(double heightAboveGroundM) =>
            heightAboveGroundM switch
            {
                <= 2.0 => FallHeightClass.None,
                <= 4.0 => FallHeightClass.Low,
                <= 10.0 => FallHeightClass.High,
                _ => FallHeightClass.VeryHigh
            };

        /// <summary>
        /// Upper bounds are inclusive: 5° is Flat, 15° is Gentle, 30° is Inclined and 30.1° is
        /// SteepSloped.
        /// </summary>
        internal static RoofRiskClass ClassifyRoofRisk(double slopeDegrees) =>
            slopeDegrees switch
            {
                <= 5.0 => RoofRiskClass.Flat,
                <= 15.0 => RoofRiskClass.Gentle,
                <= 30.0 => RoofRiskClass.Inclined,
                _ => RoofRiskClass.SteepSloped
            };

        /// <summary>
        /// Both volume bounds are strict and there must be fewer than 2 openings. For example, 29.9
        /// m³ with one opening is confined, while 30 m³, 0 m³ or two openings are not.
        /// </summary>
        internal static bool IsConfinedSpace(double volumeM3, int openingsCount) =>
            volumeM3 > 0 && volumeM3 < 30 && openingsCount < 2;

        /// <summary>
        /// Starts from the profile's baseline risks in a set, so duplicates collapse, then adjusts
        /// them from the classes and dimensions.
        /// </summary>
        private static IReadOnlyList<SafetyRiskCode> BuildActiveRisks(
            IReadOnlyList<SafetyRiskCode> baselineRisks,
            string elementTypeName,
            double heightAboveGround,
            FallHeightClass fallClass,
            RoofRiskClass roofClass,
            double areaM2,
            double entityHeightM,
            bool isConfinedSpace)
        {
            var risks = new HashSet<SafetyRiskCode>(baselineRisks);

            // Aggiungi rischio caduta in base alla classe altezza
            switch (fallClass)
            {
                // Each fall case keeps only the most severe R01 level it produces: High drops
                // R01_Low, and VeryHigh drops both lower codes. Low adds without removing
                // anything, and None leaves any baseline fall codes untouched.
                case FallHeightClass.Low:
                    risks.Add(SafetyRiskCode.R01_Low);
                    break;
                case FallHeightClass.High:
                    risks.Remove(SafetyRiskCode.R01_Low);
                    risks.Add(SafetyRiskCode.R01_High);
                    break;
                case FallHeightClass.VeryHigh:
                    risks.Remove(SafetyRiskCode.R01_Low);
                    risks.Remove(SafetyRiskCode.R01_High);
                    risks.Add(SafetyRiskCode.R01_VeryHigh);
                    break;
            }

            // Rischio copertura
            if (roofClass is RoofRiskClass.Inclined or RoofRiskClass.SteepSloped)
                risks.Add(SafetyRiskCode.R01_Roof);

            // Casseforme pilastri: distingui caso normale (h >= 3 m)
            // da caso critico (h >= 6 m)
            if (IsPillarType(elementTypeName))
            {
                // Pillar or Column height picks one formwork level: 6 m or more swaps R03_Formwork
                // for R03_FormworkCritical, 3 m up to 6 m adds R03_Formwork, and below 3 m only
                // the baseline remains.
                if (entityHeightM >= 6.0)
                {
                    risks.Remove(SafetyRiskCode.R03_Formwork);
                    risks.Add(SafetyRiskCode.R03_FormworkCritical);
                }
                else if (entityHeightM >= 3.0)
                {
                    risks.Add(SafetyRiskCode.R03_Formwork);
                }
            }

            // Solaio con area > 50 m² → rischio movimentazione carichi
            if (IsFloorType(elementTypeName) && areaM2 > 50.0)
                risks.Add(SafetyRiskCode.R05_Lifting);

            // Spazio confinato
            if (isConfinedSpace)
                risks.Add(SafetyRiskCode.R09_Confined);

            // Sorting by enum name gives an order that does not depend on set iteration.
            return risks.OrderBy(r => r.ToString()).ToList().AsReadOnly();
        }

        /// <summary>
        /// The fall and roof checks compare enum values, so they rely on the classes being declared
        /// in ascending severity.
        /// </summary>
        private static IReadOnlyList<DpiType> BuildRequiredDpi(
            IReadOnlyList<DpiType> baselineDpi,
            FallHeightClass fallClass,
            RoofRiskClass roofClass,
            bool isConfinedSpace,
            IReadOnlyList<SafetyRiskCode> activeRisks)
        {
            // The dust and chemical masks below depend on activeRisks, so a code that comes only
            // from the profile baseline still adds them.
            var dpi = new HashSet<DpiType>(baselineDpi);

            // Caduta → imbracatura + linea vita
            if (fallClass >= FallHeightClass.Low)
            {
                dpi.Add(DpiType.ImbragaturaSicurezza);
                dpi.Add(DpiType.LineaVitaTemporanea);
            }

            // Several branches add the harness, and the set keeps it once. Steep roofs need a
            // permanent lifeline, inclined roofs a temporary one, and flatter roofs add nothing
            // here.
            if (roofClass == RoofRiskClass.SteepSloped)
            {
                dpi.Add(DpiType.LineaVitaPermanente);
                dpi.Add(DpiType.ImbragaturaSicurezza);
            }
            else if (roofClass == RoofRiskClass.Inclined)
            {
                dpi.Add(DpiType.LineaVitaTemporanea);
                dpi.Add(DpiType.ImbragaturaSicurezza);
            }

            // Spazio confinato
            if (isConfinedSpace)
            {
                dpi.Add(DpiType.MascheraFiltroP3);
                dpi.Add(DpiType.ImbragaturaSicurezza); // Recupero da ambienti confinati
            }

            // Polveri → maschera FFP2
            if (activeRisks.Contains(SafetyRiskCode.R07_Dust))
                dpi.Add(DpiType.MascheraFiltroP2);

            // Chimici → maschera chimica
            if (activeRisks.Contains(SafetyRiskCode.R07_Chemical))
                dpi.Add(DpiType.MascheraChimica);

            return dpi.OrderBy(d => d.ToString()).ToList().AsReadOnly();
        }

        private static IReadOnlyList<CollectiveMeasureType> BuildRequiredCollective(
            IReadOnlyList<CollectiveMeasureType> baselineCollective,
            FallHeightClass fallClass,
            RoofRiskClass roofClass,
            double areaM2)
        {
            var measures = new HashSet<CollectiveMeasureType>(baselineCollective);

            // Measures scale with fall class: Low adds a temporary parapet, High adds facade
            // scaffolding and a horizontal net, and VeryHigh also adds scaffolding with a hoist.
            switch (fallClass)
            {
                case FallHeightClass.Low:
                    measures.Add(CollectiveMeasureType.ParapettoProvvisorio);
                    break;
                case FallHeightClass.High:
                    measures.Add(CollectiveMeasureType.PonteggioFacciata);
                    measures.Add(CollectiveMeasureType.ReteProtezioneOrizzontale);
                    break;
                case FallHeightClass.VeryHigh:
                    measures.Add(CollectiveMeasureType.PonteggioFacciata);
                    measures.Add(CollectiveMeasureType.PonteggioConMontacarichi);
                    measures.Add(CollectiveMeasureType.ReteProtezioneOrizzontale);
                    break;
            }

            // Inclined and SteepSloped roofs get a lifeline; this relies on enum order, as in
            // BuildRequiredDpi.
            if (roofClass >= RoofRiskClass.Inclined)
                measures.Add(CollectiveMeasureType.LineaVita);

            // This area rule applies to every element type, unlike the lifting risk, which is
            // limited to floors and ceilings; a net already added for the fall class is not
            // duplicated.
            if (areaM2 > 50.0)
                measures.Add(CollectiveMeasureType.ReteProtezioneOrizzontale);

            return measures.OrderBy(c => c.ToString()).ToList().AsReadOnly();
        }

        /// <summary>
        /// Unlike the other Build methods, the result is not sorted: profile norms come first in
        /// their own order, followed by added articles in the order they are checked.
        /// </summary>
        private static IReadOnlyList<NormativeRef> BuildTriggeredNorms(
            IReadOnlyList<NormativeRef> profileNorms,
            FallHeightClass fallClass,
            RoofRiskClass roofClass,
            bool isConfinedSpace,
            double entityHeightM,
            IReadOnlyList<SafetyRiskCode> activeRisks)
        {
            // Copia la lista per non mutare quella del profilo statico
            var norms = new List<NormativeRef>(profileNorms);

            // Norme aggiunte in base alle condizioni reali dell'entità
            if (fallClass > FallHeightClass.None)
            {
                // Each article is added only when no entry already has the same Article text, so a
                // profile that lists it keeps its own description.
                if (!norms.Any(n => n.Article == "Art. 122"))
                    norms.Add(new NormativeRef(
                        "Art. 122",
                        "Ponteggi e opere provvisionali",
                        $"Quota sommità {fallClass}: misure anticaduta obbligatorie",
                        new SafetyRiskCode[] { SafetyRiskCode.R01_Low, SafetyRiskCode.R01_High }));
            }

            // Every roof class except None, including Flat, adds the roof article, although
            // R01_Roof is raised only for Inclined and steeper roofs.
            if (roofClass != RoofRiskClass.None)
            {
                if (!norms.Any(n => n.Article == "Art. 148"))
                    norms.Add(new NormativeRef(
                        "Art. 148",
                        "Lavori su coperture",
                        $"Copertura {roofClass}: misure specifiche obbligatorie",
                        new SafetyRiskCode[] { SafetyRiskCode.R01_Roof }));
            }

            // This article depends on entity height alone, so any element type that is at least 3
            // m tall gets it, not only pillars.
            if (entityHeightM >= 3.0)
            {
                if (!norms.Any(n => n.Article == "Art. 136"))
                    norms.Add(new NormativeRef(
                        "Art. 136",
                        "Casseforme, armature e centine",
                        $"Altezza cassaforma {entityHeightM:F1} m > 3 m",
                        new SafetyRiskCode[] { SafetyRiskCode.R03_Formwork, SafetyRiskCode.R03_FormworkCritical }));
            }

            if (isConfinedSpace)
            {
                if (!norms.Any(n => n.Article == "D.M. 177/2011"))
                    norms.Add(new NormativeRef(
                        "D.M. 177/2011",
                        "Qualificazione imprese — spazi confinati",
                        "Ambiente con volume < 30 m³ e aperture insufficienti",
                        new SafetyRiskCode[] { SafetyRiskCode.R09_Confined }));
            }

            return norms.AsReadOnly();
        }

        /// <summary>
        /// Rules run from most to least severe and the first match wins. For example, a confined
        /// room is Critical whatever its height, a 3 m top under a Gentle roof is Medium, and a top
        /// at or below 2 m with no roof or formwork risk is Low.
        /// </summary>
        private static RiskSeverity CalculateSeverity(
            FallHeightClass fallClass,
            RoofRiskClass roofClass,
            bool isConfinedSpace,
            IReadOnlyList<SafetyRiskCode> activeRisks)
        {
            if (isConfinedSpace || roofClass == RoofRiskClass.SteepSloped)
                return RiskSeverity.Critical;

            if (fallClass >= FallHeightClass.High || roofClass == RoofRiskClass.Inclined)
                return RiskSeverity.High;

            if (activeRisks.Contains(SafetyRiskCode.R03_FormworkCritical))
                return RiskSeverity.High;

            if (fallClass == FallHeightClass.Low || roofClass == RoofRiskClass.Gentle
                || activeRisks.Contains(SafetyRiskCode.R03_Formwork))
                return RiskSeverity.Medium;

            return RiskSeverity.Low;
        }

        /// <summary>
        /// This is a prefix match, so any type name beginning with Roof, in any letter case, counts
        /// as a roof.
        /// </summary>
        private static bool IsRoofType(string typeName) =>
            typeName.StartsWith("Roof", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// These are exact matches that ignore letter case; the pillar and room checks follow the
        /// same pattern.
        /// </summary>
        private static bool IsFloorType(string typeName) =>
            typeName.Equals("Floor", StringComparison.OrdinalIgnoreCase)
            || typeName.Equals("Ceiling", StringComparison.OrdinalIgnoreCase);

        private static bool IsPillarType(string typeName) =>
            typeName.Equals("Pillar", StringComparison.OrdinalIgnoreCase)
            || typeName.Equals("Column", StringComparison.OrdinalIgnoreCase);

        private static bool IsRoomType(string typeName) =>
            typeName.Equals("Room", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// heightAboveGround receives the unrounded top elevation and is printed with two decimals,
        /// while area is printed with none, so 52.6 becomes 53.
        /// </summary>
        private static string BuildBimContext(
            BimEntityGeometry geo,
            double heightAboveGround,
            RoofRiskClass roofClass,
            bool isConfinedSpace)
        {
            var parts = new List<string>
            {
                $"Livello: {geo.LevelName}",
                $"Quota sommità: {heightAboveGround:F2} m"
            };

            if (geo.AreaM2 > 0) parts.Add($"Superficie: {geo.AreaM2:F0} m²");
            if (geo.LengthM > 0) parts.Add($"Lunghezza: {geo.LengthM:F2} ml");
            // Slope is shown only for roof types with a positive slope, so a 0° roof is classed
            // Flat but gets no slope entry.
            if (roofClass != RoofRiskClass.None && geo.SlopeDegrees > 0)
                parts.Add($"Pendenza: {geo.SlopeDegrees:F1}° ({roofClass})");
            if (isConfinedSpace)
                parts.Add($"Volume: {geo.VolumeM3:F1} m³ — SPAZIO CONFINATO (D.M. 177/2011)");

            // Level and elevation are always present; the optional parts follow in a fixed order,
            // joined by a middle dot.
            return string.Join(" · ", parts);
        }
    }
}
