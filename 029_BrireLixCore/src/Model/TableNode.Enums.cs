/*
 * Enumerations for vertical alignment and merging of table cells, and for column width modes.
 */
namespace BrireLix.Core.Model;

public enum VerticalAlign { Top, Center, Bottom }
public enum VerticalMerge { None, Restart, Continue }

public enum ColumnWidthMode2 { Fixed, Star, Auto }
