/*
 * Holds BIM type data: a property value is stored as text plus a kind tag, a classification is a
 * system, code and description, and a type has a GUID, name, description, classifications and
 * properties keyed by name. The From* factories write the text in invariant culture, and the As*
 * readers parse that text back.
 */
using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM.Model
{
    public enum BimPropertyKind
    {
        Text,
        Real,
        Integer,
        Boolean
    }
    public class BimPropertyValue
    {
        public BimPropertyKind Kind { get; set; }
        public string TextValue { get; set; } = string.Empty;

        /// <summary>
        /// A null argument becomes an empty string, so this factory never leaves TextValue null.
        /// </summary>
        public static BimPropertyValue FromText(string value)
            => new() { Kind = BimPropertyKind.Text, TextValue = value ?? string.Empty };

        /// <summary>
        /// The "R" round-trip format with invariant culture lets AsReal recover the same double on
        /// any machine, e.g. 0.1 is stored as "0.1" even where the local decimal separator is a
        /// comma.
        /// </summary>
        public static BimPropertyValue FromReal(double value)
            => new()
            {
                Kind = BimPropertyKind.Real,
                TextValue = value.ToString("R", global::System.Globalization.CultureInfo.InvariantCulture)
            };

        public static BimPropertyValue FromInteger(int value)
            => new()
            {
                Kind = BimPropertyKind.Integer,
                TextValue = value.ToString(global::System.Globalization.CultureInfo.InvariantCulture)
            };

        /// <summary>
        /// Booleans are stored as "1" or "0"; AsBoolean counts only "1" as true, so any other text,
        /// including "true", reads as false.
        /// </summary>
        public static BimPropertyValue FromBoolean(bool value)
            => new()
            {
                Kind = BimPropertyKind.Boolean,
                TextValue = value ? "1" : "0"
            };

        /// <summary>
        /// Parsing uses invariant culture to match the factories; text that is not a number, such
        /// as a Text value, makes these readers throw a FormatException.
        /// </summary>
        public double AsReal() => double.Parse(TextValue,
            global::System.Globalization.CultureInfo.InvariantCulture);

        public int AsInteger() => int.Parse(TextValue,
            global::System.Globalization.CultureInfo.InvariantCulture);

        public bool AsBoolean() => TextValue == "1";

        public override string ToString() => TextValue;
    }
    public class BimClassification
    {
        public string ClassificationSystem { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }
    public class BimTypeModel
    {
        /// <summary>
        /// Each instance gets a fresh random GUID unless a caller overwrites it through the setter.
        /// </summary>
        public Guid TypeGuid { get; set; } = Guid.NewGuid();
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public List<BimClassification> Classifications { get; set; } = new();
        /// <summary>
        /// The default string comparer is ordinal and case-sensitive, so "Fire" and "fire" are
        /// separate keys.
        /// </summary>
        public Dictionary<string, BimPropertyValue> Properties { get; set; } = new();
    }
}
