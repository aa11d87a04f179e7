// Lets the part's tests reach its internal classes (SgCommon, SgDocument, Program.Document).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DorbeVan.Tests")]
