/*
 * Severity levels, serialized to JSON by name rather than by number.
 */
using System.Text.Json.Serialization;

namespace EvroTec.AcustiQ.Kernel;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum QualitySeverity
{
    Info,
    Warning,
    Critical
}
