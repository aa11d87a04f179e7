/*
 * Structural type values, serialized to JSON by name, including Unknown.
 */
using System.Text.Json.Serialization;

namespace EvroTec.AcustiQ.Kernel;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum StructuralType
{
    TypeA,
    TypeB,
    Unknown
}
