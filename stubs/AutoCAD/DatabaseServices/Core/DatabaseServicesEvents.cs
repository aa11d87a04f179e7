// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DatabaseIOEventArgs : EventArgs
    {
        public DatabaseIOEventArgs() { }
        public DatabaseIOEventArgs(string fileName) { FileName = fileName; }
        public virtual string FileName { get; }
    }

    public delegate void DatabaseIOEventHandler(object sender, DatabaseIOEventArgs e);

    public partial class ObjectErasedEventArgs : EventArgs
    {
        public ObjectErasedEventArgs() { }
        public ObjectErasedEventArgs(DBObject obj, bool erased) { DBObject = obj; Erased = erased; }
        public virtual DBObject DBObject { get; }
        public virtual bool Erased { get; }
    }

    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public partial class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs() { }
        public ObjectEventArgs(DBObject obj) { DBObject = obj; }
        public virtual DBObject DBObject { get; }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
}
