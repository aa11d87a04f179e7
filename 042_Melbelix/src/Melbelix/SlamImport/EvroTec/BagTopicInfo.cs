namespace Melbelix.SlamImport.EvroTec;

/// <summary>Un topic di un bag con il rispettivo tipo di messaggio e quanti messaggi contiene.</summary>
public sealed record BagTopicInfo(string Topic, string MessageType, int Count);
