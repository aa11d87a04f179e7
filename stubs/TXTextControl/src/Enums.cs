// Stand-in for the TXTextControl enumerations the callers use.
using System;

namespace TXTextControl
{
    public enum BackgroundStyle { ColorScheme, Gray, White }
    public enum BorderStyle { None, FixedSingle, Fixed3D }
    public enum ViewMode { Normal, PageView, Draft, Print }
    [Flags] public enum FindOptions { None = 0, MatchCase = 1, Reverse = 2, NoMessageBox = 4, MatchWholeWord = 8 }
    public enum FontUnderlineStyle { None, Single, Double, Dotted }
    public enum HorizontalAlignment { Left, Right, Center, Justify }
    public enum ListType { NoList, Bulleted, Numbered }
    public enum NumberFormat { ArabicNumbers, CapitalLetters, Letters, RomanNumbers, CapitalRomanNumbers }
    [Flags] public enum HeaderFooterType { Header = 1, Footer = 2, FirstPageHeader = 4, FirstPageFooter = 8, All = 15 }
    [Flags] public enum HeaderFooterActivationStyle { ActivateDisabled = 0, MouseActivation = 1, PageSpecific = 2 }
    public enum SectionBreakKind { BeginOnNewPage, BeginOnNewLine }
    public enum TableAddPosition { Before, After }
    public enum ImageInsertionMode { AsCharacter = 0, DisplaceText = 1, AboveTheText = 2, DisplaceCompleteLines = 3, BelowTheText = 4 }
    public enum TextFrameInsertionMode { AsCharacter = 0, DisplaceText = 1, AboveTheText = 2, DisplaceCompleteLines = 3, BelowTheText = 4 }
    public enum RulerBarAlignment { Top, Left }
    /// <summary>File formats of Load and Save. MSWord and InternalFormat are written as RTF by the stand-in.</summary>
    public enum StreamType { PlainText, RichTextFormat, HTMLFormat, InternalFormat, MSWord, AdobePDF }
}
