/*
 * Moves, rotates, scales and erases entities in the active AutoCAD document, and tests whether an
 * entity of a given type sits at a point. Alignment works in one of two ways: the Point3d overload
 * with four points builds a matrix and transforms the entity in its own transaction, while the
 * list overloads compose an ALIGN command string and pass it to SendStringToExecute. Methods that
 * lock the document and start a transaction commit it themselves. The Tr variants and the
 * overloads that take a Transaction work inside AnpTransactionMng.m_ta or the caller's transaction
 * and never commit, so that transaction must already be open and its owner must commit it. Most
 * methods return early when Program.AnpDocument.DocumentDestroyed is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;

namespace ZenriTra
{
  public partial class AnpPromptMng
  {
    /// <summary>
    /// Maps A onto C and turns the direction A→B onto the direction C→D in the XY plane only, with
    /// no scaling; B and D supply directions, not positions. Inputs are read as UCS points. Any
    /// exception is reported through WriteMessage and not rethrown, so callers get no failure
    /// signal.
    /// </summary>
    public static void AlignEntity(ObjectId id, Point3d Aucs, Point3d Bucks, Point3d  Cucs, Point3d Ducs)
    {
      try
      {
        // The document is locked while its database is modified.

        Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;


        using (DocumentLock dl = doc.LockDocument())
        {
          // We get the editor, and the transaction we're in

          Editor ed = doc.Editor;

          using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
          {
            // We get the current User Coordinate System, which
            // is used to transform the given points to world coordinates

            Matrix3d ucs = ed.CurrentUserCoordinateSystem;
            // CurrentUserCoordinateSystem maps UCS coordinates to world coordinates, which is the
            // space the entity is stored and transformed in.
            Point3d A = Aucs.TransformBy(ucs);
            Point3d B = Bucks.TransformBy(ucs);
            Point3d C = Cucs.TransformBy(ucs);
            Point3d D = Ducs.TransformBy(ucs);

            // We need this in the form of vector
            Vector3d lA = (B - A);
            Vector3d lB = (D - C);

            // Dropping Z before normalizing keeps the rotation purely about the Z axis, even when
            // the reference points sit at different elevations.
            lA = new Vector3d(lA.X, lA.Y, 0).GetNormal();
            lB = new Vector3d(lB.X, lB.Y, 0).GetNormal();

            // We calculate the angle of rotation as the 
            // angle between the two reference directions
            // with positive z-axis as the normal vector

            double angle = lA.GetAngleTo(lB, Vector3d.ZAxis);

            // A matrix for the displacement of the first point to the origin

            Matrix3d disp1 =
                Matrix3d.Displacement(A.GetAsVector().Negate());

            // A matrix for the rotation

            Matrix3d rot =
              Matrix3d.Rotation(angle, Vector3d.ZAxis, Point3d.Origin);


            // Moves the origin to C, undoing disp1 relative to the target point. The Z of C is
            // kept, so the entity is also shifted in elevation by C.Z − A.Z.
            Matrix3d disp2 =
               Matrix3d.Displacement(C.GetAsVector());

           

            // We combine the matrices which are applied to the objects in the order of their multiplication

            Matrix3d mat = disp2 * rot * disp1;

           

            // The combined matrix applies disp1 first, then rot, then disp2 (rightmost first).
            // Example: A=(1,1), B=(2,1), C=(5,5), D=(5,6) gives an angle of π/2. B then moves to
            // (1,0), rotates to (0,1) and ends at (5,6), which is D.
            Entity ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);

            ent.TransformBy(mat);

            tr.Commit();
          }
        }
      }
      catch (System.Exception ex)
      {
        WriteMessage(ex.Message);
      }
    }

    /// <summary>
    /// Only the first two points of each list are used. The entity is selected through a handent
    /// expression built from its handle, followed by two source/destination pairs, then that
    /// expression is appended again. Returns false only when either list has fewer than two points.
    /// A true result means the string was handed to SendStringToExecute, not that the entity has
    /// moved.
    /// </summary>
    public static bool AlignEntity(List<Point3d> cPointsFrom, List<Point3d> cPointsTo, ObjectId cEntId, bool b2d = false)
    {
      if (cPointsFrom.Count < 2 || cPointsTo.Count < 2)
        return false;

      string sCmd = "_.align ";

      string sEntId = "(handent \"" + cEntId.Handle.ToString() + "\") \n";

      sCmd += sEntId;

      for (int i = 0; i < 2; i++)
      {
        Point3d cPointFrom = cPointsFrom[i];
        Point3d cPointTo = cPointsTo[i];

        // With b2d, both points of a pair are flattened to Z=0 before formatting.
        if (b2d)
        {
          cPointFrom = new Point3d(cPointFrom.X, cPointFrom.Y, 0);
          cPointTo = new Point3d(cPointTo.X, cPointTo.Y, 0);
        }

        // "f3" with the invariant culture gives three decimals and a '.' separator, so the commas
        // reliably separate coordinates in any locale. Example: (1.23456, 2, 0) becomes
        // "1.235,2.000,0.000", so precision beyond a thousandth is rounded away.
        string sX = cPointFrom.X.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointFrom.Y.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointFrom.Z.ToString("f3", CultureInfo.InvariantCulture);
        string sTo = cPointTo.X.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointTo.Y.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointTo.Z.ToString("f3", CultureInfo.InvariantCulture);


        sCmd += sX + "\n";
        sCmd += sTo + "\n";
      }

      sCmd += sEntId;

      // "_Y" answers ALIGN's scale prompt with yes only when the source list holds exactly two
      // points. Longer lists still use just two pairs and append no answer.
      if (cPointsFrom.Count == 2)
      {
        sCmd += "_Y" + "\n";
      }

      SendStringToExecute(sCmd);

      EscCommand();

      return true;
    }

    /// <summary>
    /// Same command string as the Point3d list overload, built from each AnpPoint's Point. There is
    /// no option to flatten Z.
    /// </summary>
    public static bool AlignEntity(List<AnpPoint> cPointsFrom, List<AnpPoint> cPointsTo, ObjectId cEntId)
    {
      if (cPointsFrom.Count < 2 || cPointsTo.Count < 2)
        return false;

      string sCmd = "_.align ";

      string sEntId = "(handent \"" + cEntId.Handle.ToString() + "\") \n";

      sCmd += sEntId;

      for (int i = 0; i < 2; i++)
      {
        Point3d cPointFrom = cPointsFrom[i].Point;
        Point3d cPointTo = cPointsTo[i].Point;

        string sX = cPointFrom.X.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointFrom.Y.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointFrom.Z.ToString("f3", CultureInfo.InvariantCulture);
        string sTo = cPointTo.X.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointTo.Y.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointTo.Z.ToString("f3", CultureInfo.InvariantCulture);


        sCmd += sX + "\n";
        sCmd += sTo + "\n";
      }

      sCmd += sEntId;

      if (cPointsFrom.Count == 2)
      {
        sCmd += "_Y" + "\n";
      }

      SendStringToExecute(sCmd);

      EscCommand();

      return true;
    }

    /// <summary>
    /// Scales through the COM AcadEntity.ScaleEntity about cPoint. Returns false for a destroyed
    /// document, an invalid or erased id, or a NaN factor. The lock is taken on the MDI active
    /// document, while the transaction runs on Program.AnpDocument.ActiveDatabase.
    /// </summary>
    public static bool ScaleByEntityId(ObjectId cObjectId, Point3d cPoint, double dScale)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (!cObjectId.IsValid || cObjectId.IsErased)
        return false;

      if (Double.IsNaN(dScale))
        return false;


      Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

      using (doc.LockDocument())
      {

        Transaction tr = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction();
        using (tr)
        {
          Entity cEntity = tr.GetObject(cObjectId, OpenMode.ForWrite) as Entity;


          AcadEntity cEnt = cEntity.AcadObject as AcadEntity;

          // The COM methods take the base point as a three-element double array (X, Y, Z) instead
          // of a Point3d.
          double[] aPt = new double[3] { cPoint.X, cPoint.Y, cPoint.Z };

          cEnt.ScaleEntity(aPt, dScale);

          tr.Commit();
        }
      }

      return true;
    }

    /// <summary>
    /// Rotates about cPoint through the COM Rotate method with dAngle in radians. It uses the same
    /// guards, lock and transaction pattern as ScaleByEntityId.
    /// </summary>
    public static bool RotateByEntityId(ObjectId cObjectId, Point3d cPoint, double dAngle)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (!cObjectId.IsValid || cObjectId.IsErased)
        return false;

      if (Double.IsNaN(dAngle))
        return false;


      Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

      using (doc.LockDocument())
      {

        Transaction tr = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction();
        using (tr)
        {
          Entity cEntity = tr.GetObject(cObjectId, OpenMode.ForWrite) as Entity;


          AcadEntity cEnt = cEntity.AcadObject as AcadEntity;

          double[] aPt = new double[3] { cPoint.X, cPoint.Y, cPoint.Z };

          cEnt.Rotate(aPt, dAngle);

          tr.Commit();
        }
      }

      return true;
    }

    /// <summary>
    /// Runs inside the shared AnpTransactionMng.m_ta without locking or committing. The rotation
    /// persists only if the owner of that transaction commits it.
    /// </summary>
    public static bool RotateByEntityIdTr(ObjectId cObjectId, Point3d cPoint, double dAngle)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (!cObjectId.IsValid || cObjectId.IsErased)
        return false;

      if (Double.IsNaN(dAngle))
        return false;


      Entity cEntity = AnpTransactionMng.m_ta.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
      AcadEntity cEnt = cEntity.AcadObject as AcadEntity;

      double[] aPt = new double[3] { cPoint.X, cPoint.Y, cPoint.Z };

      cEnt.Rotate(aPt, dAngle);

      return true;
    }

    /// <summary>
    /// Rotates about the 3D axis passing through cPoint and cPoint2 by dAngle radians.
    /// </summary>
    public static bool Rotate3DByEntityId(ObjectId cObjectId, Point3d cPoint, Point3d cPoint2, double dAngle)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (!cObjectId.IsValid || cObjectId.IsErased)
        return false;

      if (Double.IsNaN(dAngle))
        return false;


      Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

      using (doc.LockDocument())
      {
        Transaction tr = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction();
        using (tr)
        {
          Entity cEntity = tr.GetObject(cObjectId, OpenMode.ForWrite) as Entity;


          AcadEntity cEnt = cEntity.AcadObject as AcadEntity;

          double[] aPt = new double[3] { cPoint.X, cPoint.Y, cPoint.Z };
          double[] aPt2 = new double[3] { cPoint2.X, cPoint2.Y, cPoint2.Z };

          cEnt.Rotate3D(aPt, aPt2, dAngle);

          tr.Commit();
        }
      }

      return true;
    }

    /// <summary>
    /// Locks the active document around the write and silently does nothing once the document is
    /// destroyed.
    /// </summary>
    public static void EditorWriteMessage(string csText)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return;

      using (var docLock = Program.AnpDocument.ActiveDocument.LockDocument())
      {
        Program.AnpDocument.ActiveEditor.WriteMessage(csText);
      }
    }

    /// <summary>
    /// Rebuilds an ObjectId from its raw numeric value and delegates to DeleteEntity(ObjectId).
    /// </summary>
    public static bool DeleteEntity(long cObjectId)
    {
      return DeleteEntity(new ObjectId((IntPtr)cObjectId));
    }

    /// <summary>
    /// A null list counts as success. Each COM entity's ObjectID is converted to an ObjectId and
    /// erased in one transaction. If any id does not open as an Entity, the method returns before
    /// Commit, so disposing the transaction aborts it and none of the erasures are kept. Exceptions
    /// are written to the editor and give false.
    /// </summary>
    public static bool DeleteEntities(List<AcadEntity> cEntityList)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (cEntityList == null)
        return true;

      try
      {
        using (var docLock = Program.AnpDocument.ActiveDocument.LockDocument())
        {
          using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
          {
            Entity pEntity;
            ObjectId cObjId = ObjectId.Null;

            foreach (var cEnt in cEntityList)
            {
              cObjId = new ObjectId((IntPtr)cEnt.ObjectID);

              pEntity = tr.GetObject(cObjId, OpenMode.ForWrite) as Entity;

              if (pEntity == null)
              {
                return false;
              }

              pEntity.Erase();
              pEntity.Dispose();
            }

            tr.Commit();
          }

          return true;
        }

      }
      catch (System.Exception ex)
      {
        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
        return false;
      }
    }

    /// <summary>
    /// Erases in the shared m_ta without committing. Returning false partway leaves the earlier
    /// erasures pending in that transaction, for its owner to commit or abort.
    /// </summary>
    public static bool DeleteEntitiesTr(List<AcadEntity> cEntityList)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (cEntityList == null)
        return true;

      try
      {
        Entity pEntity;
        ObjectId cObjId = ObjectId.Null;

        foreach (var cEnt in cEntityList)
        {
          cObjId = new ObjectId((IntPtr)cEnt.ObjectID);

          pEntity = AnpTransactionMng.m_ta.GetObject(cObjId, OpenMode.ForWrite) as Entity;

          if (pEntity == null)
          {
            return false;
          }

          pEntity.Erase();
          pEntity.Dispose();
        }


        return true;

      }
      catch (System.Exception ex)
      {
        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
        return false;
      }
    }

    /// <summary>
    /// Same all-or-nothing behaviour as the AcadEntity overload, keyed by each Entity's own
    /// ObjectId.
    /// </summary>
    public static bool DeleteEntities(List<Entity> cEntityList)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (cEntityList == null)
        return true;

      try
      {
        using (var docLock = Program.AnpDocument.ActiveDocument.LockDocument())
        {
          using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
          {
            DBObject pEntity;

            foreach (var cEnt in cEntityList)
            {
              pEntity = tr.GetObject(cEnt.ObjectId, OpenMode.ForWrite) as Entity;

              if (pEntity == null)
              {
                return false;
              }

              pEntity.Erase();
              pEntity.Dispose();
            }

            tr.Commit();
          }

          return true;
        }

      }
      catch (System.Exception ex)
      {
        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
        return false;
      }
    }
    /// <summary>
    /// Unlike the list overloads, a null array returns false. An empty array commits an empty
    /// transaction and returns true.
    /// </summary>
    public static bool DeleteEntities(ObjectId[] objIdArray)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (objIdArray == null)
        return false;

      try
      {
        using (var docLock = Program.AnpDocument.ActiveDocument.LockDocument())
        {
          using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
          {
            DBObject pEntity;

            foreach (var cId in objIdArray)
            {
              pEntity = tr.GetObject(cId, OpenMode.ForWrite) as Entity;

              if (pEntity == null)
              {
                return false;
              }

              pEntity.Erase();
              pEntity.Dispose();
            }

            tr.Commit();
          }

          return true;
        }

      }
      catch (System.Exception ex)
      {
        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
        return false;
      }
    }

    /// <summary>
    /// An invalid or already erased id is treated as already deleted and returns true. Failures
    /// inside the transaction are reported and return false without committing.
    /// </summary>
    public static bool DeleteEntity(ObjectId cObjectId)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (!cObjectId.IsValid || cObjectId.IsErased)
        return true;

      using (var docLock = Program.AnpDocument.ActiveDocument.LockDocument())
      {
        using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
        {
          try
          {
            Entity pEntity = tr.GetObject(cObjectId, OpenMode.ForWrite) as Entity;

            if (pEntity == null)
            {
              return false;
            }

            pEntity.Erase();
            pEntity.Dispose();

            tr.Commit();

            return true;
          }
          catch (System.Exception ex)
          {
            Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Works in the caller's transaction and does not commit. ObjectId.Null, invalid ids and erased
    /// ids all count as already deleted.
    /// </summary>
    public static bool DeleteEntityOneTr(Transaction ta, ObjectId cObjectId)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
        return true;

      try
      {
        Entity pEntity = ta.GetObject(cObjectId, OpenMode.ForWrite) as Entity;

        if (pEntity == null)
        {
          return false;
        }

        pEntity.Erase();
        pEntity.Dispose();

        return true;
      }
      catch (System.Exception ex)
      {
        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
        return false;
      }
    }

    /// <summary>
    /// Like DeleteEntityOneTr, but it always uses the shared AnpTransactionMng.m_ta.
    /// </summary>
    public static bool DeleteEntityTr(ObjectId cObjectId)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
        return true;

      try
      {
        Entity pEntity = AnpTransactionMng.m_ta.GetObject(cObjectId, OpenMode.ForWrite) as Entity;

        if (pEntity == null)
        {
          return false;
        }

        pEntity.Erase();
        pEntity.Dispose();

        return true;
      }
      catch (System.Exception ex)
      {
        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
        return false;
      }
    }

    /// <summary>
    /// There is no Entity cast here, so any DBObject the id opens is erased, including
    /// non-entities. If the object cannot be opened for write, the error is caught, reported and
    /// returns false.
    /// </summary>
    public static bool DeleteEntity(ObjectId cObjectId, Transaction ta)
    {
      if (Program.AnpDocument.DocumentDestroyed)
        return false;

      if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
        return true;

      try
      {
        DBObject pEntity = ta.GetObject(cObjectId, OpenMode.ForWrite);
        pEntity.Erase();
        pEntity.Dispose();

        return true;
      }
      catch (System.Exception ex)
      {
        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
        return false;
      }
    }

    /// <summary>
    /// Collects ids of the given type through GetEntitiesIdByType and compares each object against
    /// cPoint with a 0.01 distance tolerance. The tested position is the point position for points,
    /// the text position for text, the center for circles and the insertion point for block
    /// references. Objects of any other type never match.
    /// </summary>
    public static bool ExistEntityAtPosition(string csType, Point3d cPoint)
    {
      ObjectId[] ids;

      GetEntitiesIdByType(csType, out ids);

      DBObject cObj;

      foreach (var cId in ids)
      {
        GetEntityById(cId, out cObj);

        if (cObj is DBPoint)
        {
          if ((cObj as DBPoint).Position.DistanceTo(cPoint) <= 0.01)
          {
            return true;
          }
        }
        else if (cObj is Line)
        {
          var l = cObj as Line;

          // A line matches only when both its start and its end lie within 0.01 of cPoint.
          if (l.StartPoint.DistanceTo(cPoint) <= 0.01)
          {
            if (l.EndPoint.DistanceTo(cPoint) <= 0.01)
            {
              return true;
            }
          }
        }
        else if (cObj is DBText)
        {
          if ((cObj as DBText).Position.DistanceTo(cPoint) <= 0.01)
          {
            return true;
          }
        }
        else if (cObj is Circle)
        {
          if ((cObj as Circle).Center.DistanceTo(cPoint) <= 0.01)
          {
            return true;
          }
        }
        else if (cObj is BlockReference)
        {
          if ((cObj as BlockReference).Position.DistanceTo(cPoint) <= 0.01)
          {
            return true;
          }
        }


      }

      return false;
    }

    /// <summary>
    /// Uses the same matching rules as ExistEntityAtPosition and leaves the matched object in cObj
    /// when it returns true. When it returns false, cObj holds the last object examined. If no ids
    /// are found, cObj keeps the caller's value.
    /// </summary>
    public static bool GetEntityAtPoint(string csType, Point3d cPoint, ref DBObject cObj)
    {
      ObjectId[] ids;

      GetEntitiesIdByType(csType, out ids);

      foreach (var cId in ids)
      {
        GetEntityById(cId, out cObj);

        if (cObj is DBPoint)
        {
          if ((cObj as DBPoint).Position.DistanceTo(cPoint) <= 0.01)
          {
            return true;
          }
        }
        else if (cObj is Line)
        {
          var l = cObj as Line;

          if (l.StartPoint.DistanceTo(cPoint) <= 0.01)
          {
            if (l.EndPoint.DistanceTo(cPoint) <= 0.01)
            {
              return true;
            }
          }
        }
        else if (cObj is DBText)
        {
          if ((cObj as DBText).Position.DistanceTo(cPoint) <= 0.01)
          {
            return true;
          }
        }
        else if (cObj is Circle)
        {
          if ((cObj as Circle).Center.DistanceTo(cPoint) <= 0.01)
          {
            return true;
          }
        }
        else if (cObj is BlockReference)
        {
          if ((cObj as BlockReference).Position.DistanceTo(cPoint) <= 0.01)
          {
            return true;
          }
        }
      }

      return false;
    }
  }
}
