/*
 * Defines the heartbeat message sent between instances and how it is framed on the wire. Serialize
 * writes a magic prefix followed by UTF-8 JSON that uses short property names. TryDeserialize
 * checks that prefix before parsing the rest, and reports bad input by returning false rather than
 * throwing. Create stamps each message with the current UTC time in Unix milliseconds.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace NetworkInstanceGuard;

/// <summary>Immutable heartbeat message exchanged between instances.</summary>
internal sealed record NetworkMessage
{
    /// <summary>
    /// The short JSON keys keep packets small, and they must match on every instance that exchanges
    /// messages.
    /// </summary>
    [JsonPropertyName("t")]
    public MessageType Type { get; init; }

    [JsonPropertyName("id")]
    public Guid InstanceId { get; init; }

    [JsonPropertyName("m")]
    public string ModuleName { get; init; } = string.Empty;

    [JsonPropertyName("ts")]
    public long TimestampUtc { get; init; }

    [JsonPropertyName("sa")]
    public long StartedAt { get; init; }

    [JsonPropertyName("mid")]
    public string MachineId { get; init; } = string.Empty;

    // ---------- serialization ----------

    private static readonly JsonSerializerOptions s_jsonOpts = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        PropertyNamingPolicy = null // use explicit [JsonPropertyName] above
    };

    /// <summary>Magic prefix to distinguish our packets from noise.</summary>
    private static readonly byte[] s_magic = "NIG\x01"u8.ToArray();

    public byte[] Serialize()
    {
        var json = JsonSerializer.SerializeToUtf8Bytes(this, s_jsonOpts);
        // The output is the prefix followed by the JSON, so a 100-byte JSON body gives a buffer of
        // the prefix length plus 100.
        var buf = new byte[s_magic.Length + json.Length];
        Buffer.BlockCopy(s_magic, 0, buf, 0, s_magic.Length);
        Buffer.BlockCopy(json, 0, buf, s_magic.Length, json.Length);
        return buf;
    }

    public static bool TryDeserialize(ReadOnlySpan<byte> data, out NetworkMessage? message)
    {
        message = null;
        // Input the same length as the prefix or shorter is rejected, so at least one JSON byte
        // must follow the prefix.
        if (data.Length <= s_magic.Length) return false;

        for (var i = 0; i < s_magic.Length; i++)
            if (data[i] != s_magic[i]) return false;

        try
        {
            // Only the bytes after the prefix are parsed.
            message = JsonSerializer.Deserialize<NetworkMessage>(data[s_magic.Length..], s_jsonOpts);
            // A body that is the JSON literal null deserializes to null and is rejected here.
            return message is not null;
        }
        catch
        {
            // Any parse exception becomes false, so malformed packets never throw to the caller.
            return false;
        }
    }

    /// <summary>Factory helper.</summary>
    public static NetworkMessage Create(
        MessageType type,
        Guid instanceId,
        string moduleName,
        long startedAt,
        string machineId) => new()
        {
            Type = type,
            InstanceId = instanceId,
            ModuleName = moduleName,
            TimestampUtc = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            StartedAt = startedAt,
            MachineId = machineId
        };
}

internal enum MessageType : byte
{
    Discover = 1,
    Announce = 2,
    Heartbeat = 3,
    Goodbye = 4
}
