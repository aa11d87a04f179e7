/*
 * Reads profile and section objects back from the drawing database into AnpProfile and AnpSection
 * models. Profiles come from ANP_PROFILE blocks, and only those that are not tracciato profiles
 * are returned. Sections come from ANP_SECTION blocks whose ANP_SECTION_BLKID XData equals the
 * text of the profile's handle. Their related entities are resolved from handles stored as XData
 * strings, and many points are kept as the start points of helper Line entities. Each method
 * resets its out list first and returns false at once if the document has been destroyed.
 */
using System;
using System.Collections.Generic;


using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpDatabase
    {
        /// <summary>
        /// Collects each ANP_PROFILE block that LoadProfilefromDb can turn into a profile and that
        /// is not a tracciato profile. It returns true when the scan finishes, even if no blocks
        /// were found. It returns false on a destroyed document or on any exception, and then the
        /// list may already hold the profiles read before the failure.
        /// </summary>
        public  Boolean LoadProfilesFromDb(out List<AnpProfile> cProfilesList)
        {
            // The out list is created before any early return, so callers get an empty list rather
            // than null on every path.
            cProfilesList = new List<AnpProfile>();

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            // The lock covers block lookup and every per-profile load, and the using block
            // releases it on every return, including the false from the catch.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {

                    List<ObjectId> SelectedEnts;
                    // If GetBlocks reports failure, the loop is skipped and the method still
                    // returns true with an empty list.
                    if (AnpBlockMng.GetBlocks("ANP_PROFILE", out SelectedEnts))
                    {
                        foreach (ObjectId selectedId in SelectedEnts)
                        {
                            AnpProfile profile;
                            // A block that fails to load is skipped and the scan goes on with the
                            // next id.
                            if (LoadProfilefromDb(selectedId, out profile))
                            {
                                // Tracciato profiles are filtered out here, so callers receive
                                // only the other profiles.
                                if (!profile.IsTracciatoProfile)
                                    cProfilesList.Add(profile);
                            }
                        }
                    }
                }
                catch
                {
                    // The catch sits inside the using block, so the document lock is still
                    // released on this path.
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Runs the same scan as LoadProfilesFromDb but takes no document lock. It looks up blocks
        /// with GetBlocksTransaction and loads each one with LoadProfilefromDbTr. The return values
        /// are the same: true after a finished scan, even an empty one, and false on a destroyed
        /// document or an exception.
        /// </summary>
        public Boolean LoadProfilesFromDbTr(out List<AnpProfile> cProfilesList)
        {
            cProfilesList = new List<AnpProfile>();

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {

                List<ObjectId> SelectedEnts;
                // A false result here leaves the list empty while the method still returns true.
                if (AnpBlockMng.GetBlocksTransaction("ANP_PROFILE", out SelectedEnts))
                {
                    foreach (ObjectId selectedId in SelectedEnts)
                    {
                        AnpProfile profile;
                        if (LoadProfilefromDbTr(selectedId, out profile))
                        {
                            // Tracciato profiles are excluded, matching the locking variant.
                            if (!profile.IsTracciatoProfile)
                                cProfilesList.Add(profile);
                        }
                    }
                }
            }
            catch
            {
                // Profiles added before the exception stay in the out list even though false is
                // returned.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gathers the sections linked to cProfile whose section line does not cross the profile.
        /// Unlike LoadSectionsProfileFromDb, this method has no try/catch, no check for an empty
        /// profile and no final ordering. Handle strings are parsed with Convert.ToInt64, so XData
        /// that is not numeric throws a FormatException out of the method.
        /// </summary>
        public  Boolean LoadSectionsProfileAnonymousFromDb(AnpProfile cProfile, out List<AnpSection> cSectionsList)
        {
            cSectionsList = new List<AnpSection>();

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // The profile vertices are read once and reused for the crossing test of every
                // section line.
                List<Point3d> ProfilePoints = cProfile.GetPoints3DFromPolyline3D();
                List<ObjectId> SelectedEnts;
                if (AnpBlockMng.GetBlocks("ANP_SECTION", out SelectedEnts))
                {
                    foreach (ObjectId selectedId in SelectedEnts)
                    {
                        DBObject Ent;
                        // The entity found here is only used as a gate; the block is fetched again
                        // into SectionEnt, which supplies the XData and the handle.
                        if (AnpPromptMng.GetEntityById(selectedId, out Ent))
                        {
                            DBObject SectionEnt;
                            AnpPromptMng.GetEntityById(selectedId, out SectionEnt);

                            string strBlockId;
                            if (Program.AnpDocument.Database.GetXData(SectionEnt, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", out strBlockId))
                            {
                                // A section with an empty link belongs to no profile and is
                                // skipped.
                                if (strBlockId == "")
                                    continue;

                                AnpSection Section;
                                // String.Equals is an exact ordinal comparison, so the stored text
                                // must match the profile handle's ToString output character for
                                // character.
                                if (String.Equals(strBlockId, cProfile.Handle.ToString()))
                                {
                                    // The section is keyed by its block id, and its numeric handle
                                    // is copied from the block entity.
                                    Section = new AnpSection(selectedId);
                                    Section.Handle = SectionEnt.Handle.Value;
                                    Section.Profile = cProfile;
                                    
                                    // A section without ANP_SECTION_LINEID, or whose line id does
                                    // not resolve to a Line, is kept. Only a resolved line that
                                    // crosses the profile excludes it.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", out strBlockId))
                                    {
                                        ObjectId selectedLinId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out selectedLinId);
                                        Section.LineId = selectedLinId;

                                        DBObject EntL;
                                        AnpPromptMng.GetEntityById(selectedLinId, out EntL);
                                        Line line = EntL as Line;

                                        if (line != null)
                                        {
                                            //check if line is not intersecting profile
                                            List<Point3d> crossPs;
                                            AnpPolylineMng.GetIntersectPoints2D(ProfilePoints, line.StartPoint, line.EndPoint, out crossPs);
                                            // Any crossing drops the section. This is the reverse
                                            // of LoadSectionsProfileFromDb, which keeps such
                                            // sections and takes their progressive from the first
                                            // crossing.
                                            if (crossPs.Count > 0)
                                                continue;
                                        }
                                    }

                                    
                                    // The section is listed before the remaining keys are read, so
                                    // a missing key below never drops it.
                                    cSectionsList.Add(Section);

                                    // Group, text and projection polyline ids are set only when
                                    // their keys exist; otherwise they stay as the constructor
                                    // left them.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_GPID", out strBlockId))
                                    {
                                        ObjectId selectedGpId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out selectedGpId);
                                        Section.GroupId = selectedGpId;
                                    }

                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_TEXTID", out strBlockId))
                                    {
                                        ObjectId selectedTextId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out selectedTextId);
                                        Section.TextId = selectedTextId;
                                    }
                                    // Name falls back to an empty string when the key is absent,
                                    // so it is never left unset by this method.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_NAME", out strBlockId))
                                    {
                                        Section.Name = strBlockId;
                                    }
                                    else
                                        Section.Name = "";

                                    // This read goes through this class's own GetXData rather than
                                    // Program.AnpDocument.Database.GetXData.
                                    if (GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", out strBlockId))
                                    {
                                        ObjectId polProjId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out polProjId);
                                        Section.PolylineProjId = polProjId;
                                    }   
                                }
                            }
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Builds the full model of every section linked to cProfile and returns them ordered by
        /// AnpSectionsMng.OrderSections. It returns false for a destroyed document or a profile
        /// with no 3D points, and true otherwise, even when no section matches. Exceptions are not
        /// caught here, so a handle string that Convert.ToInt64 cannot parse ends the call.
        /// </summary>
        public  Boolean LoadSectionsProfileFromDb(AnpProfile cProfile, out List<AnpSection> cSectionsList)
        {
            cSectionsList = new List<AnpSection>();

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                List<Point3d> profilePoints = cProfile.GetPoints3DFromPolyline3D();
                // The method stops before scanning sections when the profile has no points,
                // leaving the out list empty.
                if (profilePoints.Count == 0)
                    return false;

                List<ObjectId> SelectedEnts;
                if (AnpBlockMng.GetBlocks("ANP_SECTION", out SelectedEnts))
                {
                    foreach (ObjectId selectedId in SelectedEnts)
                    {
                        DBObject SectionEnt;
                        // Only sections whose block entity resolves are considered further.
                        if (AnpPromptMng.GetEntityById(selectedId, out SectionEnt))  
                        {
                            string strBlockId;
                            if (Program.AnpDocument.Database.GetXData(SectionEnt, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", out strBlockId))
                            {
                                // An empty link means the section has no profile and is skipped.
                                if (strBlockId == "")
                                    continue;

                                AnpSection Section;
                                if (String.Equals(strBlockId, cProfile.Handle.ToString()))
                                {
                                    Section = new AnpSection(selectedId);
                                    Section.Handle = SectionEnt.Handle.Value;
                                    Section.Profile = cProfile;
                                    bool validProgr = false;

                                    // A section with no ANP_SECTION_LINEID key is still kept, but
                                    // it gets no line, progressive or crossing point.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", out strBlockId))
                                    {
                                        ObjectId selectedLinId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out selectedLinId);
                                        Section.LineId = selectedLinId;

                                        DBObject EntL; 
                                        AnpPromptMng.GetEntityById(selectedLinId, out EntL);          
                                        Line sectionLine = EntL as Line;

                                        // Unlike the anonymous loader, a line id that does not
                                        // resolve to a Line drops the whole section.
                                        if (sectionLine == null)
                                            continue;

                                        // If either endpoint lies off the XY plane, the stored
                                        // line is rewritten at Z = 0 with its X and Y kept. For
                                        // example, start (5,2,1.5) and end (9,2,0) become (5,2,0)
                                        // and (9,2,0). The sectionLine object read above is still
                                        // the one used for the crossing test below.
                                        if (sectionLine.StartPoint.Z != 0 || sectionLine.EndPoint.Z != 0)
                                        {
                                            AnpPromptMng.SetLinePosition(selectedLinId, new Point3d(sectionLine.StartPoint.X, sectionLine.StartPoint.Y, 0),
                                                new Point3d(sectionLine.EndPoint.X, sectionLine.EndPoint.Y, 0));
                                        }
                                        // The color index is narrowed to short for the section
                                        // model.
                                        Section.LineColorIndex = (short)sectionLine.ColorIndex;

                                        // The Line object itself is kept on the section, not only
                                        // its id.
                                        Section.SectionLine = sectionLine;
                                        List<Point3d> crossPs;
                                        // The value returned by the intersection call becomes
                                        // GroupNumber, but only when at least one crossing exists.
                                        int id = AnpPolylineMng.GetIntersectPoints2D(profilePoints, sectionLine.StartPoint, sectionLine.EndPoint, out crossPs);
                                        if (crossPs.Count > 0)
                                        {
                                            double progr;
                                            // Only the first crossing point is used, both for the
                                            // distance along the profile and as AssePointLine.
                                            if (cProfile.GetDistFromOrigin(crossPs[0], out progr))
                                            {
                                                // validProgr is reset to false for each section, so
                                                // a zero distance is always kept as zero here and
                                                // any nonzero distance is kept as computed.
                                                if (progr == 0 && !validProgr)
                                                {
                                                    validProgr = true;
                                                }
                                                else if (progr == 0)
                                                {
                                                    // A repeated zero distance would take the full
                                                    // profile length; as validProgr starts false for
                                                    // each section, this is not reached.
                                                    progr = cProfile.Length();
                                                }

                                                Section.Progressive = progr;
                                            }
                                            else
                                                Section.Progressive = -1;

                                            Section.AssePointLine = crossPs[0];
                                            Section.GroupNumber = id;
                                        }
                                    }

                                    
                                    // A section with no crossing is still added, with Progressive,
                                    // AssePointLine and GroupNumber left as the constructor set
                                    // them.
                                    cSectionsList.Add(Section);

                                    // The name defaults to an empty string when the key is
                                    // missing.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_NAME", out strBlockId))
                                    {
                                        Section.Name = strBlockId;
                                    }
                                    else
                                        Section.Name = "";

                                    double gainLine;
                                    // The stored elevation replaces only Z in AssePointLine. A
                                    // crossing at (120, 45, 0) with a value converting to 312.5
                                    // gives (120, 45, 312.5). Without a crossing, X and Y are
                                    // whatever AssePointLine already held.
                                    if (GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEQUOTA", out strBlockId))
                                    {                                        
                                        gainLine = AnpCommon.ConvertToDouble(strBlockId);
                                        Section.AssePointLine = new Point3d(Section.AssePointLine.X, Section.AssePointLine.Y, gainLine);
                                    }

                                    // This key holds the handle of the section polyline, resolved
                                    // with Convert.ToInt64.
                                    if (GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_PLSECTIONID", out strBlockId))
                                    {
                                        ObjectId polId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out polId);
                                        Section.PolylineSectionId = polId;
                                    }
                                    
                                    // Section points are stored as helper Line entities, and the
                                    // point is the line's StartPoint. This key and the similar
                                    // ones below leave the field unchanged when the handle does
                                    // not resolve to a Line.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEID", out strBlockId))
                                    {
                                        
                                        DBObject EntL;
                                        AnpPromptMng.GetEntityByHandle(Convert.ToInt64(strBlockId), out EntL);                                       
                                        Line sectionPoint = EntL as Line;
                                        if (sectionPoint != null)
                                            Section.AssePointSection = sectionPoint.StartPoint;
                                    }                                     

                                    // The drawn axis point is read the same way, from its own
                                    // helper line.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEDRAWID", out strBlockId))
                                    {
                                        
                                        DBObject EntL;
                                        AnpPromptMng.GetEntityByHandle(Convert.ToInt64(strBlockId), out EntL);                                        
                                        Line sectionPointDraw = EntL as Line;
                                        if (sectionPointDraw != null)
                                            Section.AssePointDrawSection = sectionPointDraw.StartPoint;
                                    }      
                                                                       
                                    // Group, picchetti group, name and text ids are plain handle
                                    // lookups. The return value of GetObjectIdByHandle is not
                                    // checked, so the out id is stored whatever it holds.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_GPID", out strBlockId))
                                    {
                                        ObjectId selectedGpId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out selectedGpId);
                                        Section.GroupId = selectedGpId;
                                    }

                                    // This key carries the ANP_PROFILE prefix but is read from the
                                    // section block, and it gives the picchetti group.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPICCHGPID", out strBlockId))
                                    {
                                        ObjectId selectedPicChGpId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out selectedPicChGpId);
                                        Section.PicchettiGroupId = selectedPicChGpId;
                                    }  

                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_NAMEID", out strBlockId))
                                    {
                                        ObjectId selectedNameGpId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out selectedNameGpId);
                                        Section.NameId = selectedNameGpId;
                                    }

                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_TEXTID", out strBlockId))
                                    {
                                        ObjectId selectedTextId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out selectedTextId);
                                        Section.TextId = selectedTextId;
                                    }

                                    // The reference point comes from the start of its helper line.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_PNTID", out strBlockId))
                                    {                                        
                                        DBObject EntL;
                                        AnpPromptMng.GetEntityByHandle(Convert.ToInt64(strBlockId), out EntL);
                                        Line sectionPt = EntL as Line;
                                        if (sectionPt != null)
                                            Section.PointRef = sectionPt.StartPoint;
                                    }

                                    ObjectId polyTrId = ObjectId.Null;
                                    // This key is read from SectionEnt, not selectedId. Its handle
                                    // is resolved with the string overload of GetObjectIdByHandle
                                    // instead of Convert.ToInt64.
                                    if (GetXData(SectionEnt, AnpCommon.AppXDataName, "ANP_SECTION_POLYTRACC3DID", out strBlockId))
                                    {
                                        AnpPromptMng.GetObjectIdByHandle(strBlockId, out polyTrId); 
                                        Section.Polylinen3dTracciatoId = polyTrId;
                                    }
                                                                      
                                    // The projected axis point comes from its own helper line.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEPROJID", out strBlockId))
                                    {                                        

                                        DBObject EntL;
                                        AnpPromptMng.GetEntityByHandle(Convert.ToInt64(strBlockId), out EntL);
                                        Line sectionPointProj = EntL as Line;
                                        if (sectionPointProj != null)
                                            Section.AssePointSectionProj = sectionPointProj.StartPoint;
                                    }
                                    
                                    // The bottom-right border point is taken as is, with no offset
                                    // applied, unlike the top-left one below.
                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_SECTPNTBRIGHTBOTTOM", out strBlockId))
                                    {                                        

                                        DBObject EntL;
                                        AnpPromptMng.GetEntityByHandle(Convert.ToInt64(strBlockId), out EntL);
                                        Line rightBottom = EntL as Line;
                                        if (rightBottom != null)
                                            Section.BordoRightBottom = rightBottom.StartPoint;
                                    }
                                    double valueInYaxis;                                    

                                    if (Program.AnpDocument.Database.GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_SECTPNTBLEFTTOP", out strBlockId))
                                    {                                        

                                        DBObject EntL;
                                        AnpPromptMng.GetEntityByHandle(Convert.ToInt64(strBlockId), out EntL);
                                        Line leftTop = EntL as Line;
                                        if (leftTop != null)
                                        {
                                            // The start point is the base value. An optional
                                            // ANP_LINE_SECTPNTBLEFTTOP value on the helper line
                                            // itself shifts Y and forces Z to 0. A start of (10,
                                            // 5, 2) with an offset of 3 gives (10, 8, 0). Without
                                            // that key, the start point is kept as is, including
                                            // its Z.
                                            Section.BordoLeftTop = leftTop.StartPoint;
                                            //check if exist ANP_LINE_SECTPNTBLEFTTOP
                                            if (Program.AnpDocument.Database.GetXData(leftTop.ObjectId, AnpCommon.AppXDataName, "ANP_LINE_SECTPNTBLEFTTOP", out strBlockId))
                                            {
                                                valueInYaxis = AnpCommon.ConvertToDouble(strBlockId);
                                                Section.BordoLeftTop = new Point3d(leftTop.StartPoint.X, valueInYaxis + leftTop.StartPoint.Y, 0);
                                            }
                                        }
                                    }

                                    // The projection polyline handle is read with this class's
                                    // GetXData.
                                    if (GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", out strBlockId))
                                    {
                                        ObjectId polProjId;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out polProjId);
                                        Section.PolylineProjId = polProjId;
                                    }

                                    // The left and right ingombro values are converted with
                                    // AnpCommon.ConvertToDouble and set only when their keys
                                    // exist.
                                    if (GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_INGLEFT", out strBlockId))
                                    {
                                        Section.IngombroLeft = AnpCommon.ConvertToDouble(strBlockId);
                                    }

                                    if (GetXData(selectedId, AnpCommon.AppXDataName, "ANP_SECTION_INGRIGTH", out strBlockId))
                                    {
                                        Section.IngombroRigth = AnpCommon.ConvertToDouble(strBlockId);
                                    }

                                    ObjectId qre;
                                    // PointQuotaRif is set only when the handle resolves to an id
                                    // and that id yields a Line, and then it takes the line's
                                    // start point.
                                    if (GetXData(SectionEnt, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIF", out strBlockId))
                                    {
                                        if (AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strBlockId), out qre))
                                        {
                                           
                                            DBObject EntL;
                                            AnpPromptMng.GetEntityById(qre, out EntL);
                                            Line quotaRef = EntL as Line;                                           
                                            if (quotaRef != null)
                                                Section.PointQuotaRif = quotaRef.StartPoint;
                                        }                                        
                                    }

                                    if(GetXData(SectionEnt, AnpCommon.AppXDataName, "ANP_SECTION_INVERTNAME", out strBlockId))
                                    {
                                        // Only "0" and "1" change InvertName; any other stored
                                        // text leaves it at its current value.
                                        if(strBlockId == "0")
                                            Section.InvertName = false;
                                        else if(strBlockId == "1")
                                        {
                                            Section.InvertName = true;
                                        }
                                    }

                                    if (GetXData(SectionEnt, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIFVAL", out strBlockId))
                                    {
                                        // The numeric reference elevation is stored apart from the
                                        // PointQuotaRif point read above.
                                        Section.QuotaRif = AnpCommon.ConvertToDouble(strBlockId);
                                    }
                                }
                            }
                        }                        
                    }
                }

                // OrderSections receives the profile vertices and returns a list that replaces the
                // unordered one. The manager is disposed as soon as the ordering is done.
                using (AnpSectionsMng sectMng = new AnpSectionsMng())
                {
                    cSectionsList = sectMng.OrderSections(profilePoints, cSectionsList);
                }
                // True is returned after ordering, even when no section matched and the list is
                // empty.
                return true;
            }
        }
    }
}
