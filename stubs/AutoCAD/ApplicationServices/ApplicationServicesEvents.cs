// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string globalCommandName) { GlobalCommandName = globalCommandName; }
        public string GlobalCommandName { get; }
    }

    public partial class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public partial class DocumentDestroyedEventArgs : EventArgs
    {
        public DocumentDestroyedEventArgs(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }

    public delegate void DocumentDestroyedEventHandler(object sender, DocumentDestroyedEventArgs e);

    public partial class SystemVariableChangedEventArgs : EventArgs
    {
        public SystemVariableChangedEventArgs(string name) { Name = name; }
        public string Name { get; }
        public bool Changed => true;
    }
}
