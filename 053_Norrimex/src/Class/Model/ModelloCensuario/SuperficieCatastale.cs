using System;
using System.Text.Json.Serialization;

namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Superficie catastale nel formato italiano: HH.AA.CA
    /// Immutabile — implementato come record struct readonly.
    ///
    /// Esempi validi:
    ///   "00.00.00" — terreno senza superficie (Qualità CA)
    ///   "00.05.30" — 0 ettari, 5 are, 30 centiare
    ///   "00.07.90" — 0 ettari, 7 are, 90 centiare
    ///   "01.05.00" — 1 ettaro, 5 are, 0 centiare
    /// </summary>
    public readonly record struct SuperficieCatastale : IComparable<SuperficieCatastale>, IEquatable<SuperficieCatastale>, IFormattable
    {
        private readonly int _ha;
        private readonly int _aa; // are: 0–99
        private readonly int _ca; // centiare: 0–99

        // ── Proprietà ────────────────────────────────────────────────────────

        public int Ha { get => _ha; }
        public int Aa { get => _aa; }
        public int Ca { get => _ca; }

        // ── Costruttori ──────────────────────────────────────────────────────

        public SuperficieCatastale(int ha, int aa, int ca)
        {
            // Hectares have no upper bound, but are and centiare must stay in 0–99 so every value
            // has exactly one HH.AA.CA form.
            if (ha < 0) throw new ArgumentOutOfRangeException(nameof(ha));
            if (aa < 0 || aa > 99) throw new ArgumentOutOfRangeException(nameof(aa));
            if (ca < 0 || ca > 99) throw new ArgumentOutOfRangeException(nameof(ca));

            _ha = ha;
            _aa = aa;
            _ca = ca;
        }

        /// <summary>Converte da ettari decimali: 0.075 → 00.07.50</summary>
        public static SuperficieCatastale FromEttari(decimal ettari)
        {
            // Negative input is rejected before truncation, so truncating toward zero always works
            // like a floor here.
            if (ettari < 0) throw new ArgumentOutOfRangeException(nameof(ettari), "La superficie non può essere negativa.");

            // Tronca a 4 decimali
            ettari = Math.Truncate(ettari * 10_000m) / 10_000m;

            // Each step takes the whole part and shifts the remainder two places: 1.0575 gives ha
            // 1, then 5.75 gives aa 5, then 75 gives ca 75.
            int ha = (int)Math.Truncate(ettari);
            decimal residuo = (ettari - ha) * 100m;
            int aa = (int)Math.Truncate(residuo);
            decimal residuo2 = (residuo - aa) * 100m;
            int ca = (int)Math.Truncate(residuo2);

            return new SuperficieCatastale(ha, aa, ca);
        }

        /// <summary>Converte da metri quadri: 750 mq → 00.07.50</summary>
        public static SuperficieCatastale FromMetriQuadri(decimal mq)
            => FromEttari(mq / 10_000m);

        /// <summary>Converte da centiare totali: 750 → 00.07.50</summary>
        public static SuperficieCatastale FromCentiare(int centiare)
        {
            if (centiare < 0) throw new ArgumentOutOfRangeException(nameof(centiare));

            // Ten thousand centiare make one hectare and one hundred make one are, so 10 575
            // splits into 1 ha, 5 aa, 75 ca.
            int ha = centiare / 10_000;
            int resto = centiare % 10_000;
            int aa = resto / 100;
            int ca = resto % 100;

            return new SuperficieCatastale(ha, aa, ca);
        }

        /// <summary>Valore zero — terreno senza superficie catastale</summary>
        public static readonly SuperficieCatastale Zero = new SuperficieCatastale(0, 0, 0);

        // ── Parsing ──────────────────────────────────────────────────────────

        /// <summary>
        /// Parsa stringa "HH.AA.CA".
        /// Accetta anche separatori spazio: "00 07 50"
        /// </summary>
        public static SuperficieCatastale Parse(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                throw new FormatException("Stringa superficie vuota.");

            // Dot, space, dash and tab all count as separators, and runs of them collapse, so "01
            // - 05 - 00" still gives three parts.
            string[] parts = s.Split(new[] { '.', ' ', '-', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3)
                throw new FormatException($"Formato atteso 'HH.AA.CC', ricevuto: '{s}'");

            // int.Parse follows the current culture and throws on non-digits, and the constructor
            // throws when a part is out of range, so Parse can fail in three ways.
            return new SuperficieCatastale(
                int.Parse(parts[0]),
                int.Parse(parts[1]),
                int.Parse(parts[2]));
        }

        /// <summary>Tenta il parsing senza lanciare eccezioni</summary>
        public static bool TryParse(string s, out SuperficieCatastale result)
        {
            // Result is Zero whenever parsing fails, which is the same as a genuine "00.00.00", so
            // callers must check the return value.
            result = Zero;
            try { result = Parse(s); return true; }
            catch { return false; }
        }

        // ── Conversioni ──────────────────────────────────────────────────────

        /// <summary>Valore decimale in ettari: 00.07.50 → 0.075 ha</summary>
        [JsonIgnore]
        public decimal Ettari
            => _ha + (_aa / 100m) + (_ca / 10_000m);

        /// <summary>Valore in metri quadri: 00.07.50 → 750 mq</summary>
        [JsonIgnore]
        public decimal MetriQuadri
            => _ha * 10_000m + _aa * 100m + _ca;

        /// <summary>Valore in centiare totali (unità minima catastale)</summary>
        [JsonIgnore]
        public int Centiare
            => _ha * 10_000 + _aa * 100 + _ca;

        /// <summary>True se la superficie è zero</summary>
        [JsonIgnore]
        public bool IsZero => _ha == 0 && _aa == 0 && _ca == 0;

        // ── Formattazione ────────────────────────────────────────────────────

        /// <summary>Formato standard catastale: "01.05.00"</summary>
        public override string ToString() => $"{_ha:D2}.{_aa:D2}.{_ca:D2}";

        /// <summary>
        /// Formattazione personalizzata:
        ///   "C" o null  → "01.05.00"   (catastale)
        ///   "S"         → "01 05 00"   (spazi)
        ///   "L"         → "01 Ha 05 Aa 00 Ca"  (leggibile)
        ///   "D"         → "1.0500 Ha"  (decimale ettari)
        ///   "M"         → "10500 mq"   (metri quadri)
        /// </summary>
        public string ToString(string? format, IFormatProvider? formatProvider = null)
        {
            // Matching is case-insensitive, and any unknown code falls back to the catastale form
            // rather than throwing.
            return (format ?? "C").ToUpperInvariant() switch
            {
                "C" => $"{_ha:D2}.{_aa:D2}.{_ca:D2}",
                "S" => $"{_ha:D2} {_aa:D2} {_ca:D2}",
                "L" => $"{_ha:D2} Ha {_aa:D2} Aa {_ca:D2} Ca",
                "D" => $"{Ettari:F4} Ha",
                "M" => $"{MetriQuadri:N0} mq",
                _ => ToString()
            };
        }

        // ── Operatori ────────────────────────────────────────────────────────

        public static SuperficieCatastale operator +(SuperficieCatastale a, SuperficieCatastale b)
            => FromCentiare(a.Centiare + b.Centiare);

        /// <summary>
        /// Subtraction works in whole centiare, so borrowing between the fields is handled, and a
        /// negative result throws instead of wrapping.
        /// </summary>
        public static SuperficieCatastale operator -(SuperficieCatastale a, SuperficieCatastale b)
        {
            int diff = a.Centiare - b.Centiare;
            if (diff < 0) throw new InvalidOperationException
                ($"Superficie negativa: {a} - {b} = {diff} Ca");
            return FromCentiare(diff);
        }

        /// <summary>
        /// Ordering uses total centiare, which agrees with the record's field-wise equality because
        /// each value has one normalised form.
        /// </summary>
        public int CompareTo(SuperficieCatastale other)
            => Centiare.CompareTo(other.Centiare);

        public static bool operator >(SuperficieCatastale a, SuperficieCatastale b) => a.Centiare > b.Centiare;
        public static bool operator <(SuperficieCatastale a, SuperficieCatastale b) => a.Centiare < b.Centiare;
        public static bool operator >=(SuperficieCatastale a, SuperficieCatastale b) => a.Centiare >= b.Centiare;
        public static bool operator <=(SuperficieCatastale a, SuperficieCatastale b) => a.Centiare <= b.Centiare;
    }

    // ── Extensions su DatiCensuariTerreni ────────────────────────────────────

    public static class SuperficieCatastaleExtensions
    {
        /// <summary>
        /// Legge la superficie come SuperficieCatastale da DatiCensuariTerreni
        /// che salva già in formato HH.AA.CA nel campo decimal Ha.
        /// Usa questo quando devi mostrare "01.05.00" nel TextBox.
        /// </summary>
        public static SuperficieCatastale GetSuperficieHaAaCa(this DatiCensuariTerreni dati)
        {
            // A missing stored value reads as Zero, so reading a missing value and a zero surface
            // gives the same result.
            if (!dati.SuperficieCatastaleHa.HasValue)
                return SuperficieCatastale.Zero;

            // Reading from decimal hectares truncates below one centiara, so a stored value finer
            // than four decimals is not kept.
            return SuperficieCatastale.FromEttari(dati.SuperficieCatastaleHa.Value);
        }

        /// <summary>
        /// Imposta la superficie e aggiorna SuperficieCatastaleHa.
        /// </summary>
        public static void SetSuperficieHaAaCa(this DatiCensuariTerreni dati, SuperficieCatastale sup)
        {
            // The decimal written here is four-decimal exact, so reading it back with
            // GetSuperficieHaAaCa gives the same value.
            dati.SuperficieCatastaleHa = sup.Ettari;
        }
    }
}
