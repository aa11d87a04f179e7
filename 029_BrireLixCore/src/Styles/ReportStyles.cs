/*
 * Style enumerations for horizontal alignment and column width modes.
 */
namespace BrireLix.Core.Styles;

public enum Align { Left, Center, Right, Justify }

public enum ColumnWidthMode { Fixed, Star, Auto }
