/*
 * Manages AutoCAD groups in the active drawing: creating them from entities or ObjectIds, adding
 * members, finding them by name, toggling selectability and visibility, erasing their member
 * entities, moving or cloning members, and deleting the group object. Most operations come in
 * pairs. The plain form locks the active document and runs its own transaction, committing before
 * it returns. The Tr, OneTr and Transaction forms work inside a transaction the caller already
 * holds (AnpTransactionMng.m_ta or a passed Transaction) and commit nothing. Groups are reached
 * both through COM interop (AcadGroup, found by name) and as managed Group objects, and the code
 * moves between the two by building an ObjectId from the COM ObjectID.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Acad = Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
	/// <summary>
	/// Static helpers with no state of their own; all they share is the active document from
	/// Program.AnpDocument and, for the transaction-bound forms, the database and transaction held
	/// in AnpTransactionMng.
	/// </summary>
	public class AnpGroupMng
	{
		/// <summary>
		/// Opens the group for write in a new transaction and sets Selectable. It returns without
		/// change when GetGroup rejects the id or the object is not a Group. Any exception is
		/// caught and discarded, and since Commit is then never reached, disposing the transaction
		/// aborts the change.
		/// </summary>
		public static void SetGroupSelectable(ObjectId cGroupId, bool bIsSelectable)
		{
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				Acad.AcadDatabase activeAcadDatabase = Program.AnpDocument.ActiveAcadDatabase;
				if (!AnpGroupMng.GetGroup(cGroupId, out var cGroup))
				{
					return;
				}
				try
				{
					using (Transaction transaction = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
					{
						if (!(transaction.GetObject(cGroupId, OpenMode.ForWrite) is Group group))
						{
							return;
						}
						group.Selectable = bIsSelectable;
						transaction.Commit();
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Returns null only when the document is destroyed; otherwise it returns the group even if
		/// appending or setting Selectable threw, because the catch is empty. An existing group
		/// with the corrected name is reused, so two calls with the same name add the second list
		/// to the first group instead of creating another.
		/// </summary>
		public static Acad.AcadGroup CreateGroup(string csName, bool bIsSelectable, List<Acad.AcadEntity> cEntitiesList)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return null;
			}
			csName = AnpUtil.GetCorrectName(csName);
			int count = cEntitiesList.Count;
			// Null entries are dropped so AppendItems never receives a null; an empty or all-null
			// list adds no members.
			List<Acad.AcadEntity> cNotNullList = new List<Acad.AcadEntity>();
			for (int i = 0; i < count; i++)
			{
				Acad.AcadEntity cEntity = cEntitiesList[i];
				if (cEntity != null)
				{
					cNotNullList.Add(cEntity);
				}
			}
			cEntitiesList = cNotNullList;
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				Acad.AcadDatabase activeAcadDatabase = Program.AnpDocument.ActiveAcadDatabase;
				Acad.AcadGroup group;
				if (!AnpGroupMng.GetGroup(csName, out group))
				{
					group = activeAcadDatabase.Groups.Add(csName);
				}
				try
				{
					if (cEntitiesList.Count > 0)
					{
						// AppendItems goes through COM, outside the transaction below, so members
						// added here stay even if the Selectable step fails.
						group.AppendItems(cEntitiesList.ToArray());
					}
					using (Transaction transaction = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
					{
						// A managed ObjectId is built from the COM ObjectID so the same group can
						// be opened in the managed transaction.
						ObjectId groupId = new ObjectId((IntPtr)group.ObjectID);
						using (Group subentity = transaction.GetObject(groupId, OpenMode.ForWrite) as Group)
						{
							subentity.Selectable = bIsSelectable;
						}
						transaction.Commit();
					}
				}
				catch
				{
				}
				return group;
			}
		}

		/// <summary>
		/// Same steps as CreateGroup, but without locking the document and inside the caller's
		/// transaction ta, which is never committed here; the Selectable change stands only once
		/// the caller commits ta.
		/// </summary>
		public static Acad.AcadGroup CreateGroupOneTr(Database db2, Transaction ta, string csName, bool bIsSelectable, List<Acad.AcadEntity> cEntitiesList)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return null;
			}
			csName = AnpUtil.GetCorrectName(csName);
			int count = cEntitiesList.Count;
			List<Acad.AcadEntity> cNotNullList = new List<Acad.AcadEntity>();
			for (int i = 0; i < count; i++)
			{
				Acad.AcadEntity cEntity = cEntitiesList[i];
				if (cEntity != null)
				{
					cNotNullList.Add(cEntity);
				}
			}
			cEntitiesList = cNotNullList;
			Acad.AcadDatabase activeAcadDatabase = Program.AnpDocument.ActiveAcadDatabase;
			Acad.AcadGroup group;
			if (!AnpGroupMng.GetGroup(csName, out group))
			{
				group = activeAcadDatabase.Groups.Add(csName);
			}
			try
			{
				if (cEntitiesList.Count > 0)
				{
					group.AppendItems(cEntitiesList.ToArray());
				}
				ObjectId groupId = new ObjectId((IntPtr)group.ObjectID);
				using (Group subentity = ta.GetObject(groupId, OpenMode.ForWrite) as Group)
				{
					subentity.Selectable = bIsSelectable;
				}
			}
			catch
			{
			}
			return group;
		}

		/// <summary>
		/// This overload takes ObjectIds and appends them to the group as given, without filtering
		/// out nulls. Errors are written to the editor rather than swallowed silently.
		/// </summary>
		public static Acad.AcadGroup CreateGroupOneTr(Database db2, Transaction ta, string csName, bool bIsSelectable, List<ObjectId> cEntitiesList)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return null;
			}
			csName = AnpUtil.GetCorrectName(csName);
			Acad.AcadDatabase activeAcadDatabase = Program.AnpDocument.ActiveAcadDatabase;
			Acad.AcadGroup group;
			if (!AnpGroupMng.GetGroup(csName, out group))
			{
				group = activeAcadDatabase.Groups.Add(csName);
			}
			try
			{
				// Members are appended through the managed Group opened in ta rather than through
				// COM; an empty list skips this step, but Selectable is still set.
				if (cEntitiesList.Count > 0)
				{
					((Group)ta.GetObject(new ObjectId((IntPtr)group.ObjectID), OpenMode.ForWrite)).Append(new ObjectIdCollection(cEntitiesList.ToArray()));
				}
				ObjectId groupId = new ObjectId((IntPtr)group.ObjectID);
				using (Group subentity = ta.GetObject(groupId, OpenMode.ForWrite) as Group)
				{
					subentity.Selectable = bIsSelectable;
				}
			}
			catch (Exception ex)
			{
				AnpPromptMng.EditorWriteMessage(ex.Message);
			}
			return group;
		}

		/// <summary>
		/// Shorthand overload that creates a non-selectable group.
		/// </summary>
		public static Acad.AcadGroup CreateGroup(string csName, List<Acad.AcadEntity> cEntitiesList)
		{
			return AnpGroupMng.CreateGroup(csName, false, cEntitiesList);
		}

		/// <summary>
		/// Runs CreateGroupOneTr on the shared AnpTransactionMng database and transaction with a
		/// non-selectable group, so that transaction must already be open.
		/// </summary>
		public static Acad.AcadGroup CreateGroupTransaction(string csName, List<Acad.AcadEntity> cEntitiesList)
		{
			return AnpGroupMng.CreateGroupOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, csName, false, cEntitiesList);
		}

		/// <summary>
		/// Unlike the other creators, this one neither passes the name through GetCorrectName nor
		/// looks for an existing group, and the group is built selectable through the true given to
		/// the Group constructor. The group goes into the group dictionary and is registered with
		/// the shared transaction before members are appended; nothing is committed here.
		/// </summary>
		public static void CreateGroupTransaction(string csName, List<ObjectId> cEntitiesList, out ObjectId cGroupId)
		{
			DBDictionary dBDictionary = (DBDictionary)AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.GroupDictionaryId, OpenMode.ForWrite);
			Group value = new Group(csName, true);
			// The dictionary key is csName, so each call stores the group under its requested name.
			cGroupId = dBDictionary.SetAt(csName, value);
			AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(value, add: true);
			var cIds = new ObjectIdCollection(cEntitiesList.ToArray());
			value.Append(cIds);
		}

		/// <summary>
		/// Returns false and adds nothing when the document is destroyed, the id is null or the
		/// object is not a Group. Null entities are skipped. Exceptions from GetObject or Append
		/// are not caught, and all additions are committed together.
		/// </summary>
		public static bool AddItems(ObjectId cGroupId, List<Acad.AcadEntity> cEntitiesList)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return false;
			}
			if (cGroupId.IsNull)
			{
				return false;
			}
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				using (Transaction transaction = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
				{
					if (!(transaction.GetObject(cGroupId, OpenMode.ForWrite) is Group group))
					{
						return false;
					}
					foreach (Acad.AcadEntity cEntity in cEntitiesList)
					{
						if (cEntity != null)
						{
							// Each COM entity becomes a managed ObjectId through its ObjectID
							// before Append.
							ObjectId id = new ObjectId((IntPtr)cEntity.ObjectID);
							group.Append(id);
						}
					}
					transaction.Commit();
					transaction.Dispose();
				}
				return true;
			}
		}
		/// <summary>
		/// Transaction-bound form of AddItems: no document lock, works in AnpTransactionMng.m_ta
		/// and commits nothing.
		/// </summary>
		public static bool AddItemsTr(ObjectId cGroupId, List<Acad.AcadEntity> cEntitiesList)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return false;
			}
			if (cGroupId.IsNull)
			{
				return false;
			}
			if (!(AnpTransactionMng.m_ta.GetObject(cGroupId, OpenMode.ForWrite) is Group group))
			{
				return false;
			}
			foreach (Acad.AcadEntity cEntity in cEntitiesList)
			{
				if (cEntity != null)
				{
					ObjectId id = new ObjectId((IntPtr)cEntity.ObjectID);
					group.Append(id);
				}
			}
			return true;
		}

		/// <summary>
		/// Like AddItemsTr, but after the entities it also appends each ObjectId in cObjectIdList
		/// as given, with no null check.
		/// </summary>
		public static bool AddItemsTr(ObjectId cGroupId, List<Acad.AcadEntity> cEntitiesList, List<ObjectId> cObjectIdList)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return false;
			}
			if (cGroupId.IsNull)
			{
				return false;
			}
			if (!(AnpTransactionMng.m_ta.GetObject(cGroupId, OpenMode.ForWrite) is Group group))
			{
				return false;
			}
			foreach (Acad.AcadEntity cEntity in cEntitiesList)
			{
				if (cEntity != null)
				{
					ObjectId id = new ObjectId((IntPtr)cEntity.ObjectID);
					group.Append(id);
				}
			}
			foreach (ObjectId cObjectId in cObjectIdList)
			{
				group.Append(cObjectId);
			}
			return true;
		}

		/// <summary>
		/// Wraps one entity in a list. A null entity is skipped by AddItems, which still returns
		/// true for a valid group.
		/// </summary>
		public static bool AddItem(ObjectId cGroupId, Acad.AcadEntity cEntity)
		{
			List<Acad.AcadEntity> cEntitiesList = new List<Acad.AcadEntity>
			{
				cEntity
			};
			return AnpGroupMng.AddItems(cGroupId, cEntitiesList);
		}

		/// <summary>
		/// On false, cGroup is a new Group in no database rather than null. On true it is the
		/// looked-up object cast with as, so it is null when that object is not a Group.
		/// </summary>
		public static bool GetGroup(ObjectId cGroupId, out Group cGroup)
		{
			cGroup = new Group();
			if (cGroupId.IsErased || !cGroupId.IsValid || cGroupId.IsNull)
			{
				return false;
			}
			if (!AnpPromptMng.GetEntityById(cGroupId, out var cEntity))
			{
				return false;
			}
			cGroup = (cEntity as Group);
			return true;
		}

		/// <summary>
		/// Same contract as GetGroup, with the lookup done through GetEntityByIdTr.
		/// </summary>
		public static bool GetGroupTr(ObjectId cGroupId, out Group cGroup)
		{
			cGroup = new Group();
			if (cGroupId.IsErased || !cGroupId.IsValid || cGroupId.IsNull)
			{
				return false;
			}
			if (!AnpPromptMng.GetEntityByIdTr(cGroupId, out var cEntity))
			{
				return false;
			}
			cGroup = (cEntity as Group);
			return true;
		}

		/// <summary>
		/// Scans the COM Groups collection in order and returns the first group whose Name equals
		/// csName under case-sensitive ordinal comparison; cGroupRes stays null when none matches.
		/// The name is compared as given, so a name that the creators pass through GetCorrectName
		/// must be passed here in its corrected form.
		/// </summary>
		public static bool GetGroup(string csName, out Acad.AcadGroup cGroupRes)
		{
			cGroupRes = null;
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				foreach (Acad.AcadGroup group in Program.AnpDocument.ActiveAcadDatabase.Groups)
				{
					if (group.Name == csName)
					{
						cGroupRes = group;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Snapshot of all groups in the active drawing, taken under a document lock; empty when
		/// the document is destroyed.
		/// </summary>
		public static List<Acad.AcadGroup> GetGroups()
		{
			List<Acad.AcadGroup> cGroupsList = new List<Acad.AcadGroup>();
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return cGroupsList;
			}
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				foreach (Acad.AcadGroup group in Program.AnpDocument.ActiveAcadDatabase.Groups)
				{
					cGroupsList.Add(group);
				}
			}
			return cGroupsList;
		}

		/// <summary>
		/// Same list, built without taking the document lock.
		/// </summary>
		public static List<Acad.AcadGroup> GetGroupsTr()
		{
			List<Acad.AcadGroup> cGroupsList = new List<Acad.AcadGroup>();
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return cGroupsList;
			}
			foreach (Acad.AcadGroup group in Program.AnpDocument.ActiveAcadDatabase.Groups)
			{
				cGroupsList.Add(group);
			}
			return cGroupsList;
		}

		/// <summary>
		/// Removes every member from the group's membership through COM RemoveItems; the entities
		/// stay in the drawing and the group remains, now empty. Member ids are resolved back to
		/// COM entities, one array slot per member.
		/// </summary>
		public static void RemoveEntities(ObjectId cGroupId)
		{
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				if (!AnpPromptMng.GetEntityById(cGroupId, out var cEntity))
				{
					return;
				}
				if (cEntity is Group group)
				{
					Acad.AcadGroup acadGroup = group.AcadObject as Acad.AcadGroup;
					AnpGroupMng.GetGroupEnties(group, out var cEntitiesList);
					Acad.AcadEntity[] aEntities = new Acad.AcadEntity[cEntitiesList.Count];
					for (int i = 0; i < cEntitiesList.Count; i++)
					{
						AnpPromptMng.GetEntityById(cEntitiesList[i], out var cEntity2);
						aEntities[i] = (cEntity2.AcadObject as Acad.AcadEntity);
					}
					acadGroup.RemoveItems(aEntities);
				}
			}
		}

		/// <summary>
		/// Erases the member entities of the group with this id. A null, invalid or erased id, or
		/// one that is not a Group, changes nothing. Progress is always shown.
		/// </summary>
		public static void ClearGroup(ObjectId cGroupId)
		{
			if (cGroupId == ObjectId.Null || !cGroupId.IsValid || cGroupId.IsErased)
			{
				return;
			}
			if (!AnpPromptMng.GetEntityById(cGroupId, out var cEntity))
			{
				return;
			}
			if (cEntity is Group cGroup)
			{
				AnpGroupMng.ClearGroup(cGroup, bShowProgress: true);
			}
		}

		/// <summary>
		/// Same checks, but resolves the group with GetEntityByIdTr and erases through the shared
		/// transaction.
		/// </summary>
		public static void ClearGroupTr(ObjectId cGroupId)
		{
			if (cGroupId == ObjectId.Null || !cGroupId.IsValid || cGroupId.IsErased)
			{
				return;
			}
			if (!AnpPromptMng.GetEntityByIdTr(cGroupId, out var cEntity))
			{
				return;
			}
			if (cEntity is Group cGroup)
			{
				AnpGroupMng.ClearGroupTr(cGroup, bShowProgress: true);
			}
		}

		/// <summary>
		/// Resolves the group with GetEntityByIdOneTr on AnpTransactionMng.m_ta, then erases
		/// through that same transaction.
		/// </summary>
		public static void ClearGroupTransaction(ObjectId cGroupId)
		{
			if (cGroupId == ObjectId.Null || !cGroupId.IsValid || cGroupId.IsErased)
			{
				return;
			}
			if (!AnpPromptMng.GetEntityByIdOneTr(AnpTransactionMng.m_ta, cGroupId, out var cEntity))
			{
				return;
			}
			if (cEntity is Group cGroup)
			{
				AnpGroupMng.ClearGroupTransaction(cGroup, bShowProgress: true);
			}

		}

		/// <summary>
		/// Finds the group by name through GetGroup; an unknown name does nothing.
		/// </summary>
		public static void ClearGroup(string csGroupName)
		{
			if (AnpGroupMng.GetGroup(csGroupName, out var cGroupRes))
			{
				AnpGroupMng.ClearGroup(new ObjectId((IntPtr)cGroupRes.ObjectID));
			}
		}

		/// <summary>
		/// Erases every member entity in one transaction and commits. The group object itself is
		/// not erased, only emptied of live entities. ProgressBarChanged receives the member count
		/// once, before any entity is erased.
		/// </summary>
		public static void ClearGroup(Group cGroup, bool bShowProgress)
		{
			Document document = Program.AnpDocument.ActiveDocument;
			Database database = document.Database;
			using (document.LockDocument())
			{
				using (Transaction transaction = database.TransactionManager.StartTransaction())
				{
					ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
					int nEntities = allEntityIds.Length;
					if (bShowProgress)
					{
						Program.ProgressBarChanged(AnpCustomResource.msgDelEntitiesInProgr, true, nEntities);
					}
					ObjectIdCollection cIdsEntToErase = new ObjectIdCollection();
					foreach (ObjectId objectId in allEntityIds)
					{
						using (DBObject dBObject = transaction.GetObject(objectId, OpenMode.ForRead))
						{
							// Each member is opened for read, then upgraded to write so Erase is
							// allowed.
							dBObject.UpgradeOpen();
							dBObject.Erase();
						}
					}
					transaction.Commit();
					GC.Collect();
					GC.WaitForPendingFinalizers();
				}
			}
		}

		/// <summary>
		/// Same erasing inside AnpTransactionMng.m_ta, without locking or committing; the erasures
		/// stand only once the owner of that transaction commits it.
		/// </summary>
		public static void ClearGroupTr(Group cGroup, bool bShowProgress)
		{
			ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
			int nEntities = allEntityIds.Length;
			if (bShowProgress)
			{
				Program.ProgressBarChanged(AnpCustomResource.msgDelEntitiesInProgr, true, nEntities);
			}
			ObjectIdCollection cIdsEntToErase = new ObjectIdCollection();
			foreach (ObjectId objectId in allEntityIds)
			{
				using (DBObject dBObject = AnpTransactionMng.m_ta.GetObject(objectId, OpenMode.ForRead))
				{
					dBObject.UpgradeOpen();
					dBObject.Erase();
				}
			}
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// Its body matches ClearGroupTr; it is reached from the ObjectId overload that resolves
		/// the group through GetEntityByIdOneTr.
		/// </summary>
		public static void ClearGroupTransaction(Group cGroup, bool bShowProgress)
		{
			ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
			int nEntities = allEntityIds.Length;
			if (bShowProgress)
			{
				Program.ProgressBarChanged(AnpCustomResource.msgDelEntitiesInProgr, true, nEntities);
			}
			ObjectIdCollection cIdsEntToErase = new ObjectIdCollection();
			foreach (ObjectId objectId in allEntityIds)
			{
				using (DBObject dBObject = AnpTransactionMng.m_ta.GetObject(objectId, OpenMode.ForRead))
				{
					dBObject.UpgradeOpen();
					dBObject.Erase();
				}
			}
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// Erases all members except cIdExclude. An id that fails lookup or is not a Group does
		/// nothing.
		/// </summary>
		public static void ClearGroup(ObjectId cGroupId, ObjectId cIdExclude)
		{
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				if (!AnpPromptMng.GetEntityById(cGroupId, out var cEntity))
				{
					return;
				}
				if (cEntity is Group cGroup)
				{
					AnpGroupMng.ClearGroup(cGroup, cIdExclude);
				}
			}
		}

		public static void ClearGroupTr(ObjectId cGroupId, ObjectId cIdExclude)
		{
			if (!AnpPromptMng.GetEntityByIdTr(cGroupId, out var cEntity))
			{
				return;
			}
			if (cEntity is Group cGroup)
			{
				AnpGroupMng.ClearGroupTr(cGroup, cIdExclude);
			}
		}

		/// <summary>
		/// For example, with members A, B and C and cIdExclude equal to B, A and C are erased and B
		/// stays in the group. A cIdExclude that is not a member, such as ObjectId.Null, lets every
		/// member be erased. No progress is shown.
		/// </summary>
		public static void ClearGroup(Group cGroup, ObjectId cIdExclude)
		{
			Document document = Program.AnpDocument.ActiveDocument;
			Database database = document.Database;
			using (document.LockDocument())
			{
				ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
				ObjectIdCollection cIdsEntToErase = new ObjectIdCollection();
				using (Transaction transaction = database.TransactionManager.StartTransaction())
				{
					foreach (ObjectId cId in allEntityIds)
					{
						if (!(cId == cIdExclude))
						{
							DBObject dBObject = transaction.GetObject(cId, OpenMode.ForRead);
							dBObject.UpgradeOpen();
							dBObject.Erase();
							cIdsEntToErase.Add(cId);
						}
					}
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Same exclusion rule inside AnpTransactionMng.m_ta, with nothing committed here.
		/// </summary>
		public static void ClearGroupTr(Group cGroup, ObjectId cIdExclude)
		{
			ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
			ObjectIdCollection cIdsEntToErase = new ObjectIdCollection();
			foreach (ObjectId cId in allEntityIds)
			{
				if (!(cId == cIdExclude))
				{
					DBObject dBObject = AnpTransactionMng.m_ta.GetObject(cId, OpenMode.ForRead);
					dBObject.UpgradeOpen();
					dBObject.Erase();
					cIdsEntToErase.Add(cId);
				}
			}
		}

		/// <summary>
		/// Moves each member on its own through AnpPromptMng.MoveObject under a document lock; the
		/// group record itself is not touched.
		/// </summary>
		public static void MoveGroup(Group cGroup, Point3d cPointStart, Point3d cPointEnd)
		{
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
				foreach (ObjectId cId in allEntityIds)
				{
					AnpPromptMng.MoveObject(cId, cPointEnd, cPointStart);
				}
			}
		}

		/// <summary>
		/// Transaction-bound form using MoveObjectTr, with no document lock.
		/// </summary>
		public static void MoveGroupTr(Group cGroup, Point3d cPointStart, Point3d cPointEnd)
		{
			ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
			foreach (ObjectId cId in allEntityIds)
			{
				AnpPromptMng.MoveObjectTr(cId, cPointEnd, cPointStart);
			}
		}

		/// <summary>
		/// Copies each listed entity into the current space and commits, then moves all copies
		/// together through AnpPromptMng.MoveEntities with the two points, and regenerates after
		/// the lock is released.
		/// </summary>
		public static void CloneEntities(List<ObjectId> cObjectsId, Point3d cPointStart, Point3d cPointEnd)
		{
			List<Acad.AcadEntity> cClonesList = new List<Acad.AcadEntity>();
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				Database database = Program.AnpDocument.ActiveDatabase;
				using (Transaction transaction = database.TransactionManager.StartTransaction())
				{
					BlockTableRecord blockTableRecord = (BlockTableRecord)transaction.GetObject(database.CurrentSpaceId, OpenMode.ForWrite);
					foreach (ObjectId cId in cObjectsId)
					{
						AnpPromptMng.GetEntityById(cId, out var cEntity);
						Entity cSource = cEntity as Entity;
						// Clone gives an in-memory copy that belongs to no database; the copy gets
						// its ObjectId only from AppendEntity below, which the XData step needs.
						Entity cClone = cSource.Clone() as Entity;
						cClone.SetDatabaseDefaults(database);
						blockTableRecord.AppendEntity(cClone);
						transaction.AddNewlyCreatedDBObject(cClone, add: true);
						// When the source has the ANP_SECTION_ING XData entry, the copy gets the
						// same entry with an empty value; the source's value is read but not
						// carried over.
						if (Program.AnpDocument.Database.GetXData(cSource.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_ING", out var csValue))
						{
							Program.AnpDocument.Database.SetXData(cClone.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_ING", "");
						}
						cClonesList.Add(cClone.AcadObject as Acad.AcadEntity);
					}
					transaction.Commit();
				}
				// Runs after Commit on the COM objects gathered in the loop, still inside the
				// document lock.
				AnpPromptMng.MoveEntities(cClonesList, cPointStart, cPointEnd);
			}
			AnpPromptMng.Regen();
		}

		/// <summary>
		/// Returns false with an empty list when the id cannot be resolved or is not a Group;
		/// cEntitiesList is never null.
		/// </summary>
		public static bool GetGroupEnties(ObjectId cGroupId, out List<ObjectId> cEntitiesList)
		{
			cEntitiesList = new List<ObjectId>();
			if (!AnpPromptMng.GetEntityById(cGroupId, out var cEntity))
			{
				return false;
			}
			if (!(cEntity is Group cGroup))
			{
				return false;
			}
			AnpGroupMng.GetGroupEnties(cGroup, out cEntitiesList);
			return true;
		}

		public static bool GetGroupEntiesTr(ObjectId cGroupId, out List<ObjectId> cEntitiesList)
		{
			cEntitiesList = new List<ObjectId>();
			if (!AnpPromptMng.GetEntityByIdTr(cGroupId, out var cEntity))
			{
				return false;
			}
			if (!(cEntity is Group cGroup))
			{
				return false;
			}
			AnpGroupMng.GetGroupEntiesTr(cGroup, out cEntitiesList);
			return true;
		}

		/// <summary>
		/// Copies the member ids into a new list; a null group or one with no members yields an
		/// empty list.
		/// </summary>
		public static void GetGroupEnties(Group cGroup, out List<ObjectId> cEntitiesList)
		{
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				cEntitiesList = new List<ObjectId>();
				if (cGroup == null)
				{
					return;
				}
				ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
				if (allEntityIds != null && allEntityIds.Length != 0)
				{
					cEntitiesList.AddRange(allEntityIds);
				}
			}
		}

		/// <summary>
		/// Same copy, without the document lock.
		/// </summary>
		public static void GetGroupEntiesTr(Group cGroup, out List<ObjectId> cEntitiesList)
		{
			cEntitiesList = new List<ObjectId>();
			if (cGroup == null)
			{
				return;
			}
			ObjectId[] allEntityIds = cGroup.GetAllEntityIds();
			if (allEntityIds != null && allEntityIds.Length != 0)
			{
				cEntitiesList.AddRange(allEntityIds);
			}
		}

		/// <summary>
		/// Deletes the group found by name; an unknown name does nothing.
		/// </summary>
		public static void Delete(string csGroupName)
		{
			if (AnpGroupMng.GetGroup(csGroupName, out var cGroupRes))
			{
				AnpGroupMng.Delete(new ObjectId((IntPtr)cGroupRes.ObjectID));
			}
		}

		/// <summary>
		/// Erases the group object and commits; member entities are not erased by this code.
		/// Returns false for a destroyed document, an invalid or erased id, or an object that is
		/// not a Group, and on any exception after writing its full text to the editor.
		/// </summary>
		public static bool Delete(ObjectId cGroupId)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return false;
			}
			if (!cGroupId.IsValid || cGroupId.IsErased)
			{
				return false;
			}
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				try
				{
					using (Transaction transaction = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
					{
						if (!(transaction.GetObject(cGroupId, OpenMode.ForWrite) is Group group))
						{
							return false;
						}
						group.Erase();
						transaction.Commit();
					}
					return true;
				}
				catch (Exception ex)
				{
					Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}
		}

		/// <summary>
		/// Erases the group through AnpTransactionMng.m_ta without committing; same false cases as
		/// Delete.
		/// </summary>
		public static bool DeleteTr(ObjectId cGroupId)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return false;
			}
			if (!cGroupId.IsValid || cGroupId.IsErased)
			{
				return false;
			}
			try
			{
				if (!(AnpTransactionMng.m_ta.GetObject(cGroupId, OpenMode.ForWrite) is Group group))
				{
					return false;
				}
				group.Erase();
				return true;

			}
			catch (Exception ex)
			{
				Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Applies Group.SetVisibility in its own committed transaction; returns false in the same
		/// cases as Delete.
		/// </summary>
		public static bool SetVisibility(ObjectId cGroupId, bool bVisible)
		{
			if (Program.AnpDocument.DocumentDestroyed)
			{
				return false;
			}
			if (!cGroupId.IsValid || cGroupId.IsErased)
			{
				return false;
			}
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				try
				{
					using (Transaction transaction = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
					{
						if (!(transaction.GetObject(cGroupId, OpenMode.ForWrite) is Group group))
						{
							return false;
						}
						group.SetVisibility(bVisible);
						transaction.Commit();
					}
					return true;
				}
				catch (Exception ex)
				{
					Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
					return false;
				}
			}
		}

		/// <summary>
		/// Interactive command; a result above zero from SelectEntities ends it with nothing done.
		/// If some group already holds a selected entity, that group is emptied and then, reused by
		/// name in CreateGroup, receives exactly the selection. For example, if Gruppo2 holds A and
		/// B and the user selects B and C, Gruppo2 ends up with B and C and A is no longer grouped.
		/// </summary>
		public static void CreateGroup()
		{
			if (AnpPromptMng.SelectEntities("", AnpCustomResource.lblSelectObjects, out var aObjectsId) > 0)
			{
				return;
			}
			List<Acad.AcadEntity> cSelectedList = new List<Acad.AcadEntity>();
			foreach (ObjectId id in aObjectsId)
			{
				AnpPromptMng.GetEntityById(id, out var cEntity);
				// CreateGroup takes COM entities, so each selected id is resolved to its
				// AcadEntity here.
				cSelectedList.Add(cEntity.AcadObject as Acad.AcadEntity);
			}
			List<Acad.AcadGroup> groups = GetGroups();
			string csGroupName = "";
			foreach (Acad.AcadGroup cGroup in groups)
			{
				AnpGroupMng.GetGroupEnties(new ObjectId((IntPtr)cGroup.ObjectID), out var cEntitiesList);
				foreach (ObjectId cMemberId in cEntitiesList)
				{
					foreach (ObjectId cSelectedId in aObjectsId)
					{
						if (cMemberId == cSelectedId)
						{
							csGroupName = cGroup.Name;
							AnpGroupMng.RemoveEntities(new ObjectId((IntPtr)cGroup.ObjectID));
							// This break leaves only the innermost loop; the two name checks below
							// end the outer loops once a group is found.
							break;
						}
					}
					if (!string.IsNullOrEmpty(csGroupName))
					{
						break;
					}
				}
				if (!string.IsNullOrEmpty(csGroupName))
				{
					break;
				}
			}
			if (string.IsNullOrEmpty(csGroupName))
			{
				// Default names count from the current number of groups plus one. For example,
				// with 3 groups the name is "Gruppo4". If a group with that name already exists,
				// the number is raised until the name is free.
				int nGroupNum = GetGroups().Count + 1;
				while (AnpGroupMng.GetGroup("Gruppo" + nGroupNum, out Acad.AcadGroup _))
				{
					nGroupNum++;
				}
				csGroupName = "Gruppo" + nGroupNum;
			}
			AnpGroupMng.CreateGroup(csGroupName, bIsSelectable: true, cSelectedList);
		}

		/// <summary>
		/// Interactive command that makes unselectable the first group, in GetGroups order, that
		/// contains the picked entity. A result above zero from SelectEntity, or an entity in no
		/// group, changes nothing; the group and its members are kept.
		/// </summary>
		public static void SeparaGruppo()
		{
			if (AnpPromptMng.SelectEntity(out var cEntity, "", AnpCustomResource.msgSelectGroup, "") > 0)
			{
				return;
			}
			foreach (Acad.AcadGroup cGroup in GetGroups())
			{
				ObjectId cGroupId = new ObjectId((IntPtr)cGroup.ObjectID);
				AnpGroupMng.GetGroupEnties(cGroupId, out var cEntitiesList);
				foreach (ObjectId cMemberId in cEntitiesList)
				{
					if (cMemberId == cEntity.ObjectId)
					{
						AnpGroupMng.SetGroupSelectable(cGroupId, bIsSelectable: false);
						return;
					}
				}
			}
		}
	}
}
