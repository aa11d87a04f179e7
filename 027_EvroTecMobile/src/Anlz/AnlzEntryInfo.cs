namespace EvroTec.Mobile.Anlz;

/// <summary>One entry of an open ANLZ archive.</summary>
public readonly record struct AnlzEntryInfo(string Name, long Length);
