/*
 * Lists the seven kinds of field the document model can represent.
 */
using BrireLix.Core.Styles;

namespace BrireLix.Core.Model;

public enum FieldKind { Toc, Page, NumPages, Date, Seq, PageRef, StyleRef }
