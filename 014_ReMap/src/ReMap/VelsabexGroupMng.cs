/*
 * Manages AutoCAD groups in the active drawing through two APIs: COM AcadGroup objects for lookup,
 * creation and appending, and managed Group objects opened by ObjectId for erasing, visibility,
 * selectability, listing, clearing and moving members. Most methods wrap their work in a document
 * lock on Program.Document.ActiveDocument, and several return early when
 * Program.Document.DocumentDestroyed is set. CreateGroup relies on GetGroup to reuse a group by
 * name, so calling it twice with the same name appends to one group rather than adding a second.
 * The ObjectId overloads resolve the group through VelsabexPromptMng.GetEntityById and then hand
 * the Group to the matching overload.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using DOTNETARX;
using System.Collections.Generic;

namespace ReMap
{
    /// <summary>
    /// Static helper with no state of its own; each call reads the current active document afresh.
    /// </summary>
    class VelsabexGroupMng
    {
        /// <summary>
        /// Создание группы в автокаде из указанных объектов в параметре cEntitiesList
        /// </summary>
        /// <param name="csName">Имя группы</param>
        /// <param name="cEntitiesList">Объекты, которым надо добавить группу</param>
        static public AcadGroup CreateGroup(string csName, List<AcadEntity> cEntitiesList)
        {
            // Returns null instead of a group when the document is gone, so callers must handle a
            // null result.
            if (Program.Document.DocumentDestroyed) return null;

            // Normalizing once here means the GetGroup lookup and the Groups.Add call below both
            // see the same string.
            csName = VelsabexUtil.GetCorrectName(csName);

            int nCount = cEntitiesList.Count;
            // Null entries are dropped. For example, a list of three where one is null yields a
            // two-element array, so AppendItems receives only real entities.
            List<AcadEntity> cEntities = new List<AcadEntity>();
            for (int j = 0; j < nCount; j++)
            {
                AcadEntity cAcadEntity = cEntitiesList[j];
                if (cAcadEntity != null)
                {
                    cEntities.Add(cAcadEntity);
                }
            }

            cEntitiesList = cEntities;
            nCount = cEntitiesList.Count;

            // AppendItems takes an array, hence the copy from the filtered list.
            AcadEntity[] cData = new AcadEntity[nCount];
            for (int ig = 0; ig < nCount; ig++)
            {
                cData[ig] = cEntitiesList[ig];
            }

            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                AcadDatabase cAcadDb = Program.Document.ActiveAcadDatabase;
                AcadGroup cGroup;
                // An existing group of this name is reused, and a new one is added only when none
                // is found, so repeated calls accumulate members in one group.
                bool bRes = GetGroup(csName, out cGroup);
                if (!bRes)
                {
                    cGroup = cAcadDb.Groups.Add(csName);
                }
                // If AppendItems throws, the transaction is skipped, so the group is returned with
                // its Selectable flag left unchanged.
                try
                {
                    cGroup.AppendItems(cData);

                    Database cDb = Program.Document.ActiveDatabase;
                    using (Transaction tx = cDb.TransactionManager.StartTransaction())
                    {
                        // The COM ObjectID carries the native object pointer, so wrapping it in an
                        // IntPtr gives the managed ObjectId needed to open the same group in a
                        // transaction.
                        ObjectId cId = new ObjectId(new System.IntPtr(cGroup.ObjectID));
                        Group cAcadGroup = (Group)tx.GetObject(cId, OpenMode.ForWrite);
                        // With Selectable off, picking one member selects only that entity, not
                        // the whole group.
                        cAcadGroup.Selectable = false;
                        tx.Commit();
                    }
                }
                catch
                {
                    //Если не получилось включить в группу, то группу оставлям пустой
                }
                return cGroup;
            }
        }
        /// <summary>
        /// Appends entities to a group identified by ObjectId. It returns false when the object is
        /// not a group or the document is destroyed, and true once the append call returns.
        /// </summary>
        static public bool AddItems(ObjectId cGroupId, List<AcadEntity> cEntitiesList)
        {
            DBObject cGroup;
            VelsabexPromptMng.GetEntityById(cGroupId, out cGroup);
            // AcadObject gives the COM wrapper of the resolved object; for an object that is not a
            // group the cast yields null and the method returns false.
            AcadGroup cAcadGroup = cGroup.AcadObject as AcadGroup;
            if (cAcadGroup == null) return false;

            if (Program.Document.DocumentDestroyed) return false;

            int nCount = cEntitiesList.Count;

            AcadEntity[] cData = new AcadEntity[nCount];
            for (int ig = 0; ig < nCount; ig++)
            {
                cData[ig] = cEntitiesList[ig];
            }

            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                cAcadGroup.AppendItems(cData);
                return true;
            }
        }
        /// <summary>
        /// Wraps the single entity in a one-element list so it takes the same path as AddItems,
        /// including its false results.
        /// </summary>
        static public bool AddItem(ObjectId cGroupId, AcadEntity cEntity)
        {
            List<AcadEntity> cEntitiesList = new List<AcadEntity>();
            cEntitiesList.Add(cEntity);
            return AddItems(cGroupId, cEntitiesList);
        }
        /// <summary>
        /// Scans the drawing's groups with exact string equality on Name; the first match wins, and
        /// cGroupRes stays null when nothing matches.
        /// </summary>
        static public bool GetGroup(string csName, out AcadGroup cGroupRes)
        {
            cGroupRes = null;
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                AcadDatabase cAcadDb = Program.Document.ActiveAcadDatabase;
                foreach (AcadGroup cAcadGroup in cAcadDb.Groups)
                {
                    if (cAcadGroup.Name == csName)
                    {
                        cGroupRes = cAcadGroup;
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Returns an empty list, not null, when the document is destroyed, so callers can iterate
        /// without a check.
        /// </summary>
        static public List<AcadGroup> GetGroups()
        {
            List<AcadGroup> cAcadGroups = new List<AcadGroup>();

            if (Program.Document.DocumentDestroyed) return cAcadGroups;

            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                AcadDatabase cAcadDb = Program.Document.ActiveAcadDatabase;
                foreach (AcadGroup cAcadGroup in cAcadDb.Groups)
                {
                    cAcadGroups.Add(cAcadGroup);
                }
            }

            return cAcadGroups;
        }
        /// <summary>
        /// Deletes every entity that belongs to the group and leaves the group object in place; an
        /// id that cannot be resolved or is not a group does nothing.
        /// </summary>
        static public void ClearGroup(ObjectId cGroupId)
        {
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                DBObject cObject;
                bool bRes = VelsabexPromptMng.GetEntityById(cGroupId, out cObject);
                if (!bRes) return;
                Group cGroup = cObject as Group;
                if (cGroup != null)
                {
                    ClearGroup(cGroup);
                }
            }
        }
        static public void ClearGroup(Group cGroup)
        {
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                // The ids are fetched as an array before any deletion, so erasing members does not
                // disturb the loop.
                ObjectId[] cEntIds = cGroup.GetAllEntityIds();
                foreach (ObjectId cEntId in cEntIds)
                {
                    VelsabexPromptMng.DeleteEntity(cEntId);
                }
            }
        }
        /// <summary>
        /// Same as the single-argument ClearGroup but keeps one member. For example, a group
        /// holding A, B and C with cIdExclude set to B ends with only B left.
        /// </summary>
        static public void ClearGroup(ObjectId cGroupId, ObjectId cIdExclude)
        {
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                DBObject cObject;
                bool bRes = VelsabexPromptMng.GetEntityById(cGroupId, out cObject);
                if (!bRes) return;
                Group cGroup = cObject as Group;
                if (cGroup != null)
                {
                    ClearGroup(cGroup, cIdExclude);
                }
            }
        }
        static public void ClearGroup(Group cGroup, ObjectId cIdExclude)
        {
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                ObjectId[] cEntIds = cGroup.GetAllEntityIds();
                foreach (ObjectId cEntId in cEntIds)
                {
                    if (cEntId != cIdExclude)
                        VelsabexPromptMng.DeleteEntity(cEntId);
                }
            }
        }
        /// <summary>
        /// Moves each member separately by the displacement from cPointStart to cPointEnd. For
        /// example, a start of (0,0,0) and an end of (10,5,0) shift every entity by 10 in X and 5
        /// in Y.
        /// </summary>
        static public void MoveGroup(Group cGroup, Point3d cPointStart, Point3d cPointEnd)
        {
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                ObjectId[] cEntIds = cGroup.GetAllEntityIds();
                foreach (ObjectId cEntId in cEntIds)
                {
                    DOTNETARX.Tools.Move(cEntId, cPointStart, cPointEnd);
                }
            }
        }
        /// <summary>
        /// Returns false when the id cannot be resolved or is not a group; the out list is still an
        /// empty list then, never null.
        /// </summary>
        static public bool GetGroupEnties(ObjectId cGroupId, out List<ObjectId> cEntitiesList)
        {
            cEntitiesList = new List<ObjectId>();

            DBObject cObject;
            bool bRes = VelsabexPromptMng.GetEntityById(cGroupId, out cObject);
            if (!bRes) return false;

            Group cGroup = cObject as Group;
            if (cGroup == null) return false;

            GetGroupEnties(cGroup, out cEntitiesList);

            return true;
        }
        /// <summary>
        /// The list is assigned before the null check so the out parameter is always set, and an
        /// empty group yields an empty list.
        /// </summary>
        static public void GetGroupEnties(Group cGroup, out List<ObjectId> cEntitiesList)
        {
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                cEntitiesList = new List<ObjectId>();

                if (cGroup == null) return;

                ObjectId[] cEntIds = cGroup.GetAllEntityIds();
                if (cEntIds != null && cEntIds.Length > 0)
                    cEntitiesList.AddRange(cEntIds);
            }
        }
        /// <summary>
        /// Erases the group object itself while its member entities stay in the drawing, unlike
        /// ClearGroup. The validity and erased checks run first, so an already erased id returns
        /// false without opening a transaction.
        /// </summary>
        static public bool Delete(ObjectId cGroupId)
        {
            if (Program.Document.DocumentDestroyed) return false;

            if (!cGroupId.IsValid || cGroupId.IsErased) return false;
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                try
                {
                    Database cDb = Program.Document.ActiveDatabase;
                    using (Transaction tx = cDb.TransactionManager.StartTransaction())
                    {
                        // A non-group object gives null here; returning inside the using disposes
                        // the uncommitted transaction, so nothing is changed.
                        Group cGroup = tx.GetObject(cGroupId, OpenMode.ForWrite) as Group;
                        if (cGroup == null)
                            return false;

                        cGroup.Erase();

                        tx.Commit();
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    Editor ed = Program.Document.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Applies bVisible to the group's members through Group.SetVisibility, with the same early
        /// checks, null handling and error reporting as Delete.
        /// </summary>
        static public bool SetVisibility(ObjectId cGroupId, bool bVisible)
        {
            if (Program.Document.DocumentDestroyed) return false;

            if (!cGroupId.IsValid || cGroupId.IsErased) return false;
            Document cAcadDocument = Program.Document.ActiveDocument;
            using (cAcadDocument.LockDocument())
            {
                try
                {
                    Database cDb = Program.Document.ActiveDatabase;
                    using (Transaction tx = cDb.TransactionManager.StartTransaction())
                    {
                        Group cGroup = tx.GetObject(cGroupId, OpenMode.ForWrite) as Group;
                        if (cGroup == null)
                            return false;

                        cGroup.SetVisibility(bVisible);

                        tx.Commit();
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    Editor ed = Program.Document.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
    }
}
