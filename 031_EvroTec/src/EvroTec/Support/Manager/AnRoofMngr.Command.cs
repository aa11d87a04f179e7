/*
 * Gathers roof settings for the selected entities from the command line, relative to the current
 * layer's level, and passes them to the roof tag command. The level's elevations and height are
 * printed first, then four values are prompted in order: lower offset, upper offset, thickness and
 * slope. A NaN from the first three prompts ends the method with 0, as do invalid offsets or
 * thickness; otherwise the result of ExecuteRoofTag is returned.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Model;
using EvroTec.Properties;

using System;
using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Support.Manager
{
    class AnRoofMngr
    {
        /// <summary>
        /// Prompts the roof parameters relative to the current level,
        /// shows a summary, then runs the roof tag command on the selected entities.
        /// </summary>
        public static int RoofCreateId(IReadOnlyList<Autodesk.AutoCAD.DatabaseServices.ObjectId> cIds)
        {
            Document cDwg = Application.DocumentManager.MdiActiveDocument;
            Database cDb = cDwg.Database;
            Editor cEditor = cDwg.Editor;

            // An empty selection is reported and yields 0 before any prompt is shown.
            if (cIds.Count == 0)
            {
                cEditor.WriteMessage("\n" + Resource.msgInvalidentity);
                return 0;
            }

            // Roof parameters
            string levelName = AnLevelMngr.CurrentLayer();
            LevelData levelData = LevelManager.Get(levelName);

            cEditor.WriteMessage("\n  " + string.Format(Resource.roofTagMsgCurrentLayer, levelName));
            cEditor.WriteMessage("\n  " + string.Format(Resource.roofTagMsgLevel,
                levelData.BaseElevation, levelData.TopElevation, levelData.LevelHeight));

            double chimneyLength = RoofCommands.PromptDouble(cEditor, "\n" + string.Format(Resource.roofTagPrmLowerOffset, 0.0), 0.0);
            if (double.IsNaN(chimneyLength)) return 0;

            double defaultHeight = levelData.LevelHeight;
            double upperOffset = RoofCommands.PromptDouble(cEditor, "\n" + string.Format(Resource.roofTagPrmUpperOffset, defaultHeight), defaultHeight);
            if (double.IsNaN(upperOffset)) return 0;
            // Offsets are relative to the level base, so the upper one must exceed the lower one:
            // lower 0 and upper 3 pass, while an upper offset equal to the lower one is rejected.
            if (upperOffset <= chimneyLength)
            {
                cEditor.WriteMessage("\n  " + Resource.roofTagErrRidgeBelowEaves);
                return 0;
            }
            double topHeight = upperOffset;

            double thickness = RoofCommands.PromptDouble(cEditor, "\n" + string.Format(Resource.roofTagPrmThickness, 0.3), 0.3);
            if (double.IsNaN(thickness) || thickness <= 0.0)
            {
                cEditor.WriteMessage("\n  " + Resource.roofTagErrThickness);
                return 0;
            }

            double defaultSlope = 1.0;
            double slopeInput = RoofCommands.PromptDouble(cEditor, "\n" + string.Format(Resource.roofTagPrmSlope, defaultSlope), defaultSlope);
            // Unlike thickness, a cancelled or non-positive slope does not abort the method but
            // falls back to 1.0.
            if (double.IsNaN(slopeInput) || slopeInput <= 0.0) slopeInput = defaultSlope;
            double roofSlope = slopeInput;
            // Slope is taken as rise over run: 1.0 gives atan(1) = 45 degrees, and 0.5 gives about
            // 26.6.
            double slopeAngleDeg = Math.Atan(roofSlope) * 180.0 / Math.PI;

            // Confirmation
            cEditor.WriteMessage("\n  " + string.Format(Resource.roofTagMsgSummary,
                 levelData.BaseElevation + chimneyLength,
                 levelData.BaseElevation + topHeight,
                 thickness, roofSlope, slopeAngleDeg));

            // Build parameters
            var tagParams = new RoofCommands.RoofTagParams(chimneyLength, topHeight, thickness, roofSlope, "CLS");

            // Run roof tag command on all selected entities
            return RoofCommands.ExecuteRoofTag(cDwg, tagParams, cIds);

        }
    }
}
