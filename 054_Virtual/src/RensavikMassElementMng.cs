/*
 * Looks up AEC mass elements in the active drawing by object id and derives things from them: the
 * element itself, a surface record built from its layer and id, and the Face entities reached by
 * exploding the element twice. Each method first checks that the land document has not been
 * destroyed, then locks the active document and opens a transaction. The two derived methods wrap
 * the basic lookup in their own outer transaction, so the transaction started inside
 * GetAecMassElementById nests within it. Results come back through out parameters, and the Boolean
 * return reports success.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using AeccDbMgd = Autodesk.Aec.DatabaseServices;

namespace Virtual
{
    /******************************************************************************/
    /*-Class_Declaration----------------------------------------------------------*/
    /******************************************************************************/
    internal class RensavikMassElementMng
    {
        /******************************************************************************/
        /*-GetAecMassElementById------------------------------------------------------*/
        /******************************************************************************/
        internal Boolean GetAecMassElementById(ObjectId objectId,         
                                                  out AeccDbMgd.MassElement cAecMassElement)
        {
            // The out parameter is set to null first so that every early false return still leaves
            // it defined.
            cAecMassElement = null;

            if (Program.LandDocument.DocumentDestroyed) return false;
            // Ids that are invalid or already erased are rejected before any lock or transaction
            // is taken.
            if (!objectId.IsValid || objectId.IsErased) return false;
                        
            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.LandDocument.ActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database cDb;
            Autodesk.AutoCAD.DatabaseServices.Transaction cTransaction;
            using (cDoc.LockDocument())
            {
                cDb = Program.LandDocument.ActiveDatabase;
                using (cTransaction = cDb.TransactionManager.StartTransaction())
                {                    
                    // The `as` cast gives null when the id refers to an object that is not a mass
                    // element, and the check below turns that into a false return.
                    cAecMassElement = cTransaction.GetObject(objectId, OpenMode.ForRead) as AeccDbMgd.MassElement;
                    cTransaction.Commit();
                }
            }
            if (cAecMassElement == null) return false;
            
            return true;
        }

        /******************************************************************************/
        /*-GetAecMassElementSurfaceById------------------------------------------------*/
        /******************************************************************************/
        internal Boolean GetAecMassElementSurfaceById(ObjectId objectId, string csSurfaceName, out RensavikSurface cSurface)
        {            
            cSurface = null;
            // A fresh manager instance is used for the lookup; the class has no fields, so this
            // behaves the same as calling the method on this instance.
            RensavikMassElementMng cRensavikMassElementMng = new RensavikMassElementMng();
            AeccDbMgd.MassElement cAecMassElement;                        
            if (Program.LandDocument.DocumentDestroyed) return false;
            using (Program.LandDocument.ActiveDocument.LockDocument())
            using (Transaction cOuterTransaction = Program.LandDocument.ActiveDatabase.TransactionManager.StartTransaction())
            {
                // A failed lookup returns false from inside the using blocks, so the outer
                // transaction is disposed without being committed.
                Boolean fRetVal = cRensavikMassElementMng.GetAecMassElementById(objectId, out cAecMassElement);
                if (fRetVal == false) return false;
                // The surface takes its name from the caller, copies the layer and object id from
                // the element, and is tagged as a mass element surface.
                cSurface = new RensavikSurface(csSurfaceName, cAecMassElement.Layer, cAecMassElement.ObjectId, RensavikSurfaceType.AEC_MASS_ELEM);
                cOuterTransaction.Commit();
            }
            return true;
        }

        /******************************************************************************/
        /*-GetTrianglesFromMassElement-------------------------------------------------*/
        /******************************************************************************/
        internal Boolean GetTrianglesFromMassElement(ObjectId cMassElId, out List<Face> cTriangles)
        {
            // The list is created up front, so callers get an empty list rather than null on every
            // false return.
            cTriangles = new List<Face>();

            AeccDbMgd.MassElement cMassEl;            
            DBObjectCollection cDBObjectCollection_Level1 = new DBObjectCollection();
            if (Program.LandDocument.DocumentDestroyed) return false;
            using (Program.LandDocument.ActiveDocument.LockDocument())
            using (Transaction cOuterTransaction = Program.LandDocument.ActiveDatabase.TransactionManager.StartTransaction())
            {
                Boolean fRetVal = GetAecMassElementById(cMassElId, out cMassEl);
                if (fRetVal == false) return false;

                // The first explode fills the collection with the element's pieces; only the first
                // of them is used below, as a block reference.
                cMassEl.Explode(cDBObjectCollection_Level1);
                cOuterTransaction.Commit();
            }
            if (cDBObjectCollection_Level1 == null || cDBObjectCollection_Level1.Count == 0) return false;
            BlockReference cBlockReference = cDBObjectCollection_Level1[0] as BlockReference;
            // A new collection is created so that the second explode does not append to the
            // results of the first.
            cDBObjectCollection_Level1 = new DBObjectCollection();
            cBlockReference.Explode(cDBObjectCollection_Level1);
            if (cDBObjectCollection_Level1 == null || cDBObjectCollection_Level1.Count == 0) return false;

            Face cFace;
            foreach (DBObject cItem in cDBObjectCollection_Level1)
            {
                // Only Face entities from the second explode are kept; any other kind of entity is
                // skipped.
                cFace = cItem as Face;
                if (cFace != null)
                {
                    cTriangles.Add(cFace);
                }
            }
            // Finding no faces counts as failure even though the explodes succeeded.
            if (cTriangles.Count == 0)                
                return false;

            return true;
        }

    }
    /******************************************************************************/

}
