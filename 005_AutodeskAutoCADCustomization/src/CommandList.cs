/*
 * Holds CommandListEntry objects and fills them with control entries, each tagged by a filter for
 * the toolbar or the ribbon group. populateControlElements walks every ControlType and keeps those
 * whose flag from GetFlagForControlType is switched on, adding them under one placeholder section.
 * It then adds every ribbon item reported by RibbonContent under a second placeholder section,
 * caching Id-to-Name pairs in _ribbonControlDict on the first call. Nothing is cleared first, so
 * each call appends to the entries already present. Sort reorders the stored entries through
 * CommandListEntryComparer, by command name or by source.
 */
using System.Collections;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Autodesk.AutoCAD.CommandLine;
using Autodesk.AutoCAD.Utilities;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Customization;
using Autodesk.AutoCAD.Internal.Windows;

namespace Autodesk.AutoCAD.Customization
{
    /// <summary>
    /// Typed list built on CollectionBase. Add and the indexer go through List, which runs
    /// CollectionBase's change hooks. Sort works on InnerList, the raw ArrayList underneath, so
    /// reordering runs no hooks.
    /// </summary>
    public class CommandList : System.Collections.CollectionBase
    {
        #region ControlTypeFlags
        /// <summary>
        /// Numeric flags, one for each control type, that GetFlagForControlType hands to
        /// Utils.IsFlagOn; a toolbar entry is listed only when its flag tests on. The values are
        /// not unique across this region and the ribbon region below, so a value alone does not
        /// name one control.
        /// </summary>
        const uint IDS_STR_MLDSTYLECONTROL_ON = 233;
        const uint IDS_STR_NAMEDVIEWCONTROL_ON = 287;
        const uint IDS_STR_VIEWCONTROL_ON = 288;
        const uint IDS_STR_COLORCONTROL_ON = 289;
        const uint IDS_STR_DIMSTYLECONTROL_ON = 290;
        const uint IDS_STR_LAYERCONTROL_ON = 291;
        const uint IDS_STR_LTYPECONTROL_ON = 292;
        const uint IDS_STR_LINEWEIGHTCONTROL_ON = 293;
        const uint IDS_STR_MREDO_R_ON = 294;
        const uint IDS_STR_MREDO_U_ON = 295;
        const uint IDS_STR_PLOTSTYLECONTROL_ON = 296;
        const uint IDS_STR_REFBLKNAMECONTROL_ON = 297;
        const uint IDS_STR_TBLSTYLECONTROL_ON = 298;
        const uint IDS_STR_TEXTSTYLECONTROL_ON = 299;
        const uint IDS_STR_UCSCONTROL_ON = 300;
        const uint IDS_STR_VIEWPORTSCALECONTROL_ON = 301;
        const uint IDS_STR_WORKSPACESCONTROL_ON = 302;
        const uint IDS_STR_CONTENTSEARCHCONTROL_ON = 305;
        const uint IDS_STR_ARRAYEDITCONTROL_ON = 307;

        /// <summary>
        /// These overlap the flags above: 287 is also NamedView, 288 is also View and 289 is also
        /// Color.
        /// </summary>
        const uint IDS_STR_DB_3DN_COMBO_CONTROL = 287;
        const uint IDS_STR_DB_3DN_POINT_TRIPLET1_CONTROL = 288;
        const uint IDS_STR_DB_3DN_POINT_TRIPLET2_CONTROL = 289;
        /// <summary>
        /// These three stand alone among the flags that GetFlagForControlType returns:
        /// RenderProgress gives 318, RenderStyle gives 375 and Layer2DCombo gives 329.
        /// </summary>
        const uint IDS_STR_DB_RENDER_PROGRESS_CONTROL = 318;
        const uint IDS_STR_DB_RENDER_STYLE_CONTROL = 375;
        const uint IDS_STR_DB_2D_LAYER_FILTER_COMBO_CONTROL = 329;
        #endregion

        #region RibbonItem flag
        /// <summary>
        /// Ribbon item flags. Their values are not in order; for example the sliders further down
        /// go back to 347, 350 and 330 after the run from 331 upward.
        /// </summary>
        const uint IDS_STR_FINDTEXTCONTROL_ON = 331;
        const uint IDS_STR_RENDEROUTPUTFILETOGGLEBUTTON = 333;
        const uint IDS_STR_RENDEROUTPUTFILEBUTTON = 334;
        const uint IDS_STR_TOOLPALETTETOGGLE = 335;
        const uint IDS_STR_PROPERTIESTOGGLE = 336;
        const uint IDS_STR_QUICKCALCTOGGLE = 337;
        const uint IDS_STR_EXTERNALREFERENCESTOGGLE = 338;
        const uint IDS_STR_SHEETSETMANAGERTOGGLE = 339;
        const uint IDS_STR_MARKUPSETMANAGERTOGGLE = 340;
        const uint IDS_STR_DESIGNCENTERTOGGLE = 341;
        const uint IDS_STR_LIGHTSTOGGLE = 342;
        const uint IDS_STR_MATERIALSTOGGLE = 343;
        const uint IDS_STR_VISUALSTYLESTOGGLE = 344;
        const uint IDS_STR_ADVANCEDRENDERSETTINGSTOGGLE = 345;
        const uint IDS_STR_DBCONNECTTOGGLE = 346;
        const uint IDS_STR_DRAWINGSTATUSBARTOGGLE = 348;
        const uint IDS_STR_RIBBONTEXTBOX = 349;
        const uint IDS_STR_VISUALSTYLECOMBO = 351;
        const uint IDS_STR_TABLESTYLECOMBO = 352;
        const uint IDS_STR_LINETYPECOMBO = 353;
        const uint IDS_STR_LINEWEIGHTCOMBO = 354;
        const uint IDS_STR_TEXTSTYLECOMBO = 355;
        const uint IDS_STR_DIMENSIONSTYLECOMBO = 356;
        const uint IDS_STR_MULTILEADERSTYLECOMBO = 357;
        const uint IDS_STR_VIEWPORTLIST = 358;
        const uint IDS_STR_RENDERPRESETLIST = 359;
        const uint IDS_STR_OUTPUTSIZELIST = 360;
        const uint IDS_STR_PLOTSTYLECOMBO = 361;
        const uint IDS_STR_VISUALSTYLEEDGECOLOR = 362;
        const uint IDS_STR_VISUALSTYLEOBSCUREDEDGETOGGLE = 363;
        const uint IDS_STR_VISUALSTYLEOBSCUREDEDGECOLOR = 364;
        const uint IDS_STR_VISUALSTYLEINTERSECTIONEDGETOGGLE = 365;
        const uint IDS_STR_VISUALSTYLEINTERSECTIONEDGECOLOR = 366;
        const uint IDS_STR_LOCKEDLAYERFADINGTOGGLE = 367;
        const uint IDS_STR_LOCKEDLAYERFADINGSLIDER = 368;
        const uint IDS_STR_VISUALSTYLEEDGEOVERHANGTOGGLE = 369;
        const uint IDS_STR_VISUALSTYLEEDGEOVERHANGSLIDER = 370;
        const uint IDS_STR_VISUALSTYLEEDGEJITTERTOGGLE = 371;
        const uint IDS_STR_VISUALSTYLEEDGEJITTERSLIDER = 372;
        const uint IDS_STR_VISUALSTYLESILOUETTEEDGESJITTERTOGGLE = 373;
        const uint IDS_STR_VISUALSTYLESILOUETTEEDGESJITTERSLIDER = 347;
        const uint IDS_STR_LIGHTSDATESLIDER = 350;
        const uint IDS_STR_LIGHTSTIMESLIDER = 330;
        const uint IDS_STR_LIGHTSBRIGHTNESSSLIDER = 326;
        const uint IDS_STR_LIGHTSCONTRASTSLIDER = 327;
        const uint IDS_STR_LIGHTSMIDTONESSLIDER = 328;
        const uint IDS_STR_RENDERQUALITYSLIDER = 320;
        const uint IDS_STR_NAV3DLENSLENGTHSLIDER = 321;
        const uint IDS_STR_NAV3DSTEPSIZESLIDER = 322;
        const uint IDS_STR_NAV3DSTEPVELOCITYSLIDER = 323;
        const uint IDS_STR_TFONTSIZECOMBO = 317;
        const uint IDS_STR_OPENDRAWINGSLIST = 315;
        const uint IDS_STR_STATUSBARPANESCHECKLIST = 316;
        const uint IDS_STR_RIBBONLOCKINGBUTTON = 325;
        const uint IDS_STR_OBJECTCOLORCOMBO = 324;
        const uint IDS_STR_SUNPROPERTIESTOGGLE = 374;
        const uint IDS_STR_DEFAULTLIGHTINGTOGGLE = 376;
        const uint IDS_STR_SUNSTATUSENABLEDTOGGLE = 319;
        const uint IDS_STR_ISXRAYMODETOGGLE = 309;
        const uint IDS_STR_DRAWINGRECOVERYMANAGERTOGGLE = 310;
        const uint IDS_STR_LAYERSTATECOMBO = 311;
        const uint IDS_STR_LIGHTGLYPHDISPLAYTOGGLE = 312;
        const uint IDS_STR_CAMERASDISPLAYTOGGLE = 313;
        const uint IDS_STR_LAYERTOGGLE = 314;
        /// <summary>
        /// These three reuse 290, 291 and 292, the same values as the Dimstyle, Layer and Linetype
        /// control flags above, so a test on any of these values also answers for the matching
        /// toolbar control.
        /// </summary>
        const uint IDS_STR_RIBBONFINDTEXTCONTROL = 290;
        const uint IDS_STR_RIBBONTEXTBOXITEM = 291;
        const uint IDS_STR_RENDEROUTPUTFILETEXTBOX = 292;
        const uint IDS_STR_VIEWCUBETOGGLE = 377;
        const uint IDS_STR_COMMANDLINETOGGLE = 378;
        #endregion
                
        /// <summary>
        /// Fixed control names that GetStringForControlType returns, one for each control type it
        /// knows. The Layer name is also compared against ribbon item Ids while the ribbon cache is
        /// built.
        /// </summary>
        const string ACADTB_LAYERCONTROL = "LayerControl";
        const string ACADTB_LINETYPECONTROL = "LineTypeControl";
        const string ACADTB_LINEWEIGHTCONTROL = "LineWeightControl";
        const string ACADTB_OPTCOLORCONTROL = "OPTColorControl";
        const string ACADTB_REFBLKNAMECONTROL = "RefblknameControl";
        const string ACADTB_ARRAYEDITNAMECONTROL = "ArrayEditNameControl";
        const string ACADTB_VIEWPORTSCALECONTROL = "ViewportScaleControl";
        const string ACADTB_VIEWCONTROL = "ViewControl";
        const string ACADTB_PLOTSTYLECONTROL = "PlotStyleControl";
        const string ACADTB_UCSCONTROL = "UCSControl";
        const string ACADTB_DIMSTYLECONTROL = "DimStyleControl";
        const string ACADTB_TXTSTYLECONTROL = "TxtStyleControl";
        const string ACADTB_TBLSTYLECONTROL = "TblStyleControl";
        const string ACADTB_MLDSTYLECONTROL = "MldStyleControl";
        const string ACADTB_NAMEDVIEWCONTROL = "NamedViewControl";
        const string ACADTB_UNDOSKINNYBUTTONCONTROL = "UndoSkinnyButtonControl";
        const string ACADTB_REDOSKINNYBUTTONCONTROL = "RedoSkinnyButtonControl";
        const string ACADTB_WORKSPACESCONTROL = "WorkspacesControl";
        const string ACADTB_FINDTEXTCOMBOCONTROL = "FindTextControl";
        /// <summary>
        /// Holds the same text as ACADTB_FINDTEXTCOMBOCONTROL; GetStringForControlType returns the
        /// combo constant for FindText, so both give "FindTextControl".
        /// </summary>
        const string ACADTB_FINDTEXTCONTROL = "FindTextControl";
        const string ACADTB_CONTENTSEARCHCONTROL = "ContentSearchControl";
        const string ACADDB_CUSTOMCONTROL = "CustomControl";
        const string ACADDB_3DNAVVIEWCOMBOCTRL = "3DNavViewComboCtrl";
        const string ACADDB_3DNAVZOOMSLIDERCONTROL = "Nav3DLensLengthSlider";
        const string ACADDB_3DNAVSTEPSIZESLIDERCONTROL = "Nav3DStepSizeSlider";
        const string ACADDB_3DNAVSTEPSPERSECSLIDERCONTROL = "Nav3DStepVelocitySlider";
        const string ACADDB_3DNAVPOINTTRIPLET1 = "3DNavPointTriplet1";
        const string ACADDB_3DNAVPOINTTRIPLET2 = "3DNavPointTriplet2";
        const string ACADDB_LIGHTSLIDERCONTROL1 = "LightsDateSlider";
        const string ACADDB_LIGHTSLIDERCONTROL2 = "LightsTimeSlider";
        const string ACADDB_LIGHTSLIDERCONTROL3 = "LightsBrightnessSlider";
        const string ACADDB_LIGHTSLIDERCONTROL4 = "LightsContrastSlider";
        const string ACADDB_LIGHTSLIDERCONTROL5 = "LightsMidTonesSlider";
        const string ACADDB_LIGHTCOLORCORRECTCTRL = "LightColorCorrectCtrl";
        const string ACADDB_RENDERSTYLECONTROL = "RenderPresetList";
        const string ACADDB_RENDERPROGRESSCONTROL = "RenderProgressControl";
        const string ACADDB_RENDERIMAGEQUALITYCONTROL = "RenderQualitySlider";
        const string ACADDB_RENDEROUTPUTFILECONTROL = "RenderOutputFileButton";
        const string ACADDB_RENDEROUTPUTSIZECONTROL = "OutputSizeList";
        const string ACADDB_VSSTYLESCOMBOCONTROL = "VisualStyleCombo";
        const string ACADDB_VSEDGECOLORCONTROL = "VisualStyleEdgeColor";
        const string ACADDB_VSEDGEOVERHANGSLIDERCONTROL = "VisualStyleEdgeOverhangSlider";
        const string ACADDB_VSJITTEREDGESLIDERCONTROL = "VisualStyleEdgeJitterSlider";
        const string ACADDB_VSSILHOUETTEEDGEWIDTHSLIDERCONTROL = "VisualStyleSilouetteEdgesJitterSlider";
        const string ACADDB_VSOBSCUREDEDGECOLORCONTROL = "VisualStyleObscuredEdgeColor";
        const string ACADDB_VSINTERSECTIONEDGECOLORCONTROL = "VisualStyleIntersectionEdgeColor";
        const string ACADDB_LAYERSTATECOMBOCONTROL = "LayerStateCombo";
        const string ACADDB_LAYERLOCKTRANSPARENCYSLIDERCONTROL = "LockedLayerFadingSlider";
        const string ACADDB_LAYERFILTERCOMBOCONTROL = "LayerFilterComboControl";
        const string ACADDB_TEXTHEIGHTCOMBOCONTROL = "IPEFontSizeCombo";
        
        /// <summary>
        /// Cache of ribbon item Id to ribbon item Name. It stays null until the first
        /// populateControlElements call, is built once per instance and is never rebuilt, so ribbon
        /// items that appear after that first call are not listed by this instance.
        /// </summary>
        private Dictionary<String, String> _ribbonControlDict = null;

        /// <summary>
        /// Looked up in the local resources on every read; populateControlElements uses it as the
        /// title of the placeholder section for toolbar control entries.
        /// </summary>
        internal static string kControl
        {
            get { return LocalResources.GetString("DLG_CONTROL"); }
        }

        /// <summary>
        /// Looked up on every read; it titles the placeholder section that holds the ribbon control
        /// entries.
        /// </summary>
        internal static string kRibbonControl
        {
            get { return LocalResources.GetString("DLG_RIBBONCONTROL"); }
        }

        /// <summary>
        /// Maps a control type to the numeric flag that switches it on. Several flags share values:
        /// Color and Render3DPointTriplet2 both give 289, and View and Render3DPointTriplet1 both
        /// give 288, so switching one on also lists the other. Types with no case return 0.
        /// </summary>
        private static uint GetFlagForControlType(ControlType type)
        {
            switch (type)
            {
                case ControlType.Layer:
                {
                    return IDS_STR_LAYERCONTROL_ON;
                }

                case ControlType.Linetype:
                {
                    return IDS_STR_LTYPECONTROL_ON;
                }

                case ControlType.Color:
                {
                    return IDS_STR_COLORCONTROL_ON;
                }

                case ControlType.LineWeight:
                {
                    return IDS_STR_LINEWEIGHTCONTROL_ON;
                }

                case ControlType.BlockRef:
                {
                    return IDS_STR_REFBLKNAMECONTROL_ON;
                }

                case ControlType.Scale:
                {
                    return IDS_STR_VIEWPORTSCALECONTROL_ON;
                }

                case ControlType.View:
                {
                    return IDS_STR_VIEWCONTROL_ON;
                }

                case ControlType.PlotStyle:
                {
                    return IDS_STR_PLOTSTYLECONTROL_ON;
                }

                case ControlType.UCS:
                {
                    return IDS_STR_UCSCONTROL_ON;
                }

                case ControlType.Dimstyle:
                {
                    return IDS_STR_DIMSTYLECONTROL_ON;
                }

                case ControlType.Undo:
                {
                    return IDS_STR_MREDO_U_ON;
                }

                case ControlType.Redo:
                {
                    return IDS_STR_MREDO_R_ON;
                }

                case ControlType.TextStyle:
                {
                    return IDS_STR_TEXTSTYLECONTROL_ON;
                }

                case ControlType.TableStyle:
                {
                    return IDS_STR_TBLSTYLECONTROL_ON;
                }

                case ControlType.NamedView:
                {
                    return IDS_STR_NAMEDVIEWCONTROL_ON;
                }

                case ControlType.Workspace:
                {
                    return IDS_STR_WORKSPACESCONTROL_ON;
                }

                case ControlType.Mldstyle:
                {
                    return IDS_STR_MLDSTYLECONTROL_ON;
                }

                case ControlType.FindText:
                {
                    return IDS_STR_FINDTEXTCONTROL_ON;
                }

                case ControlType.ContentSearch:
                {
                    return IDS_STR_CONTENTSEARCHCONTROL_ON;
                }

                case ControlType.ArrayEdit:
                {
                    return IDS_STR_ARRAYEDITCONTROL_ON;
                }

                case ControlType.Render3DView:
                {
                    return IDS_STR_DB_3DN_COMBO_CONTROL;
                }

                case ControlType.Render3DPointTriplet1:
                {
                    return IDS_STR_DB_3DN_POINT_TRIPLET1_CONTROL;
                }

                case ControlType.Render3DPointTriplet2:
                {
                    return IDS_STR_DB_3DN_POINT_TRIPLET2_CONTROL;
                }

                case ControlType.RenderProgress:
                {
                    return IDS_STR_DB_RENDER_PROGRESS_CONTROL;
                }

                case ControlType.RenderStyle:
                {
                    return IDS_STR_DB_RENDER_STYLE_CONTROL;
                }

                case ControlType.Layer2DCombo:
                {
                    return IDS_STR_DB_2D_LAYER_FILTER_COMBO_CONTROL;
                }

                default:
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Maps a control type to its fixed control name by a switch over the constants above. This
        /// covers more types than GetFlagForControlType, for example Custom, the Lights sliders,
        /// the VS types and TextHeight, none of which has a flag case there. Any type without a
        /// case returns null, so callers must handle a null name.
        /// </summary>
        public static string GetStringForControlType(ControlType type)
        {
            switch (type)
            {
                case ControlType.Layer:
                    {
                        return ACADTB_LAYERCONTROL;
                    }

                case ControlType.Linetype:
                    {
                        return ACADTB_LINETYPECONTROL;
                    }

                case ControlType.LineWeight:
                    {
                        return ACADTB_LINEWEIGHTCONTROL;
                    }

                case ControlType.Color:
                    {
                        return ACADTB_OPTCOLORCONTROL;
                    }

                case ControlType.BlockRef:
                    {
                        return ACADTB_REFBLKNAMECONTROL;
                    }
                case ControlType.ArrayEdit:
                    {
                        return ACADTB_ARRAYEDITNAMECONTROL;
                    }
                case ControlType.Scale:
                    {
                        return ACADTB_VIEWPORTSCALECONTROL;
                    }

                case ControlType.View:
                    {
                        return ACADTB_VIEWCONTROL;
                    }

                case ControlType.PlotStyle:
                    {
                        return ACADTB_PLOTSTYLECONTROL;
                    }

                case ControlType.UCS:
                    {
                        return ACADTB_UCSCONTROL;
                    }

                case ControlType.Dimstyle:
                    {
                        return ACADTB_DIMSTYLECONTROL;
                    }

                case ControlType.TextStyle:
                    {
                        return ACADTB_TXTSTYLECONTROL;
                    }

                case ControlType.TableStyle:
                    {
                        return ACADTB_TBLSTYLECONTROL;
                    }

                case ControlType.Mldstyle:
                    {
                        return ACADTB_MLDSTYLECONTROL;
                    }

                case ControlType.NamedView:
                    {
                        return ACADTB_NAMEDVIEWCONTROL;
                    }

                case ControlType.Undo:
                    {
                        return ACADTB_UNDOSKINNYBUTTONCONTROL;
                    }

                case ControlType.Redo:
                    {
                        return ACADTB_REDOSKINNYBUTTONCONTROL;
                    }

                case ControlType.Workspace:
                    {
                        return ACADTB_WORKSPACESCONTROL;
                    }

                // FindText returns the combo constant, whose text is identical to
                // ACADTB_FINDTEXTCONTROL.
                case ControlType.FindText:
                    {
                        return ACADTB_FINDTEXTCOMBOCONTROL;
                    }

                case ControlType.ContentSearch:
                    {
                        return ACADTB_CONTENTSEARCHCONTROL;
                    }

                // Custom has a name here but no flag, and populateControlElements skips it
                // explicitly.
                case ControlType.Custom:
                    {
                        return ACADDB_CUSTOMCONTROL;
                    }
                case ControlType.Render3DView:
                    {
                        return ACADDB_3DNAVVIEWCOMBOCTRL;
                    }

                case ControlType.Render3DZoom:
                    {
                        return ACADDB_3DNAVZOOMSLIDERCONTROL;
                    }

                case ControlType.Render3DStepSize:
                    {
                        return ACADDB_3DNAVSTEPSIZESLIDERCONTROL;
                    }

                case ControlType.Render3DStepsPerSec:
                    {
                        return ACADDB_3DNAVSTEPSPERSECSLIDERCONTROL;
                    }
                case ControlType.Render3DPointTriplet1:
                    {
                        return ACADDB_3DNAVPOINTTRIPLET1;
                    }
                case ControlType.Render3DPointTriplet2:
                    {
                        return ACADDB_3DNAVPOINTTRIPLET2;
                    }
                case ControlType.LightsDateSlider:
                    {
                        return ACADDB_LIGHTSLIDERCONTROL1;
                    }

                case ControlType.LightsTimeSlider:
                    {
                        return ACADDB_LIGHTSLIDERCONTROL2;
                    }

                case ControlType.LightsBrightnessSlider:
                    {
                        return ACADDB_LIGHTSLIDERCONTROL3;
                    }

                case ControlType.LightsContrastSlider:
                    {
                        return ACADDB_LIGHTSLIDERCONTROL4;
                    }

                case ControlType.LightsMidToneSlider:
                    {
                        return ACADDB_LIGHTSLIDERCONTROL5;
                    }

                case ControlType.LightColorCorrect:
                    {
                        return ACADDB_LIGHTCOLORCORRECTCTRL;
                    }

                case ControlType.RenderStyle:
                    {
                        return ACADDB_RENDERSTYLECONTROL;
                    }
                    
                case ControlType.RenderProgress:
                    {
                        return ACADDB_RENDERPROGRESSCONTROL;
                    }
                    
                case ControlType.RenderQuality:
                    {
                        return ACADDB_RENDERIMAGEQUALITYCONTROL;
                    }

                case ControlType.RenderOutputFile:
                    {
                        return ACADDB_RENDEROUTPUTFILECONTROL;
                    }
                    
                case ControlType.RenderOutputSize:
                    {
                        return ACADDB_RENDEROUTPUTSIZECONTROL;
                    }

                case ControlType.VSStyles:
                    {
                        return ACADDB_VSSTYLESCOMBOCONTROL;
                    }

                case ControlType.VSEdgeColor:
                    {
                        return ACADDB_VSEDGECOLORCONTROL;
                    }

                case ControlType.VSEdgeOverhang:
                    {
                        return ACADDB_VSEDGEOVERHANGSLIDERCONTROL;
                    }

                case ControlType.VSEdgeJitter:
                    {
                        return ACADDB_VSJITTEREDGESLIDERCONTROL;
                    }

                case ControlType.VSEdgeWidth:
                    {
                        return ACADDB_VSSILHOUETTEEDGEWIDTHSLIDERCONTROL;
                    }

                case ControlType.VSObscuredEdgeColor:
                    {
                        return ACADDB_VSOBSCUREDEDGECOLORCONTROL;
                    }

                case ControlType.VSIntersectionEdgeColor:
                    {
                        return ACADDB_VSINTERSECTIONEDGECOLORCONTROL;
                    }

                case ControlType.LayerState:
                    {
                        return ACADDB_LAYERSTATECOMBOCONTROL;
                    }

                case ControlType.LayerTransparency:
                    {
                        return ACADDB_LAYERLOCKTRANSPARENCYSLIDERCONTROL;
                    }

                case ControlType.Layer2DCombo:
                    {
                        return ACADDB_LAYERFILTERCOMBOCONTROL;
                    }

                case ControlType.TextHeight:
                    {
                        return ACADDB_TEXTHEIGHTCOMBOCONTROL;
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Appends without any check, so the same entry or an equal one can be stored more than
        /// once.
        /// </summary>
        public void Add(CommandListEntry entry)
        {
            List.Add(entry);
        }

        /// <summary>
        /// The Indexer
        /// </summary>
        public CommandListEntry this[int index]
        {
            get
            {
                // The cast holds for every item stored through Add or the setter, since both take
                // a CommandListEntry. An index outside 0 to Count-1 throws
                // ArgumentOutOfRangeException from the underlying list.
                return ((CommandListEntry)(List[index]));
            }
            set
            {
                // Replacing through List rather than InnerList runs CollectionBase's set hooks.
                List[index] = value;
            }
        }

        /// <summary>
        /// Toolbar form: passes a null display name, so the entry carries only the id and its
        /// section.
        /// </summary>
        private void addControlEntry(CustomizationSection cui, CommandListFilter filter, string id)
        {
            CommandListEntry entry = new CommandListEntry(cui, id, filter, null);
            Add(entry);
        }

        /// <summary>
        /// Ribbon form: carries the ribbon item's Name as the display name alongside its Id.
        /// </summary>
        private void addControlEntry(CustomizationSection cui, CommandListFilter filter, string id, string displayName)
        {
            CommandListEntry entry = new CommandListEntry(cui, id, filter, displayName);
            Add(entry);
        }

        /// <summary>
        /// Builds the toolbar group first from the enum and flags, then the ribbon group from the
        /// cached ribbon items. The placeholder sections are created fresh on each call, so entries
        /// from two calls point at different section objects even when their ids match.
        /// </summary>
        public void populateControlElements(MenuGroup menuGroup)
        {
            // The two filters tag each entry with the group it belongs to; every enum-derived
            // entry gets the toolbar filter and every ribbon-derived entry gets the ribbon filter.
            CommandListFilter ribbonCommands = new CommandListFilter(CommandListFilter.ControlElement.Ribbon);
            CommandListFilter toolbarCommands = new CommandListFilter(CommandListFilter.ControlElement.Toolbar);
            DummyCustomizationSection dummyControlCUI = new DummyCustomizationSection(kControl);
            DummyCustomizationSection dummyRibbonControlCUI = new DummyCustomizationSection(kRibbonControl);

            // Enum.GetValues returns the values sorted by numeric value, so toolbar entries are
            // appended in that order, not in declaration order.
            foreach (ControlType ct in System.Enum.GetValues(typeof(ControlType)))
            {
                // Custom is excluded; it has a name in GetStringForControlType but no flag to
                // test.
                if (ct == ControlType.Custom)
                    continue;                 
                // Types whose numeric value is 5000 or more never enter the toolbar group; for
                // example a member valued 4999 is tested, and one valued 5000 is skipped before
                // its flag is read.
                if ((int)ct >= 5000)
                    continue;
                // Types without a case in GetFlagForControlType reach this test with 0, so whether
                // they are listed rests on what IsFlagOn returns for 0.
                if (Autodesk.AutoCAD.Internal.Utils.IsFlagOn(GetFlagForControlType(ct), true))
                {
                    string name = LocalResources.GetString("PROP_Value_" + ct.ToString());
                    // The entry id is the enum member name itself, for example "Layer", not the
                    // fixed name from GetStringForControlType.
                    addControlEntry(dummyControlCUI, toolbarCommands, ct.ToString());
                } 
            }

            // Try to grab the ribbon control entries from the ribbon.
            if (_ribbonControlDict == null)
            {
                // 150 is only the starting capacity; the dictionary grows if more distinct Ids are
                // reported.
                _ribbonControlDict = new Dictionary<String, String>(150);

                // If no ribbon items are returned, the cache stays empty but non-null, so later
                // calls do not ask again and add no ribbon entries.
                IEnumerable<Autodesk.Windows.RibbonItem> ribbonItems = RibbonContent.GetAllRibbonControls();
                if (ribbonItems != null)
                {
                    // A ribbon item with a null Id makes the dictionary indexer throw
                    // ArgumentNullException; the cache is then left non-null and partly filled, so
                    // later calls reuse whatever was stored before the throw.
                    foreach (Autodesk.Windows.RibbonItem ribbonItem in ribbonItems)
                    {
                        // Ribbon items that share an Id are listed once, under the name of the
                        // last such item reported.
                        _ribbonControlDict[ribbonItem.Id] = ribbonItem.Name;
                        if (CustomizationSection.IsAcadBldEnv() && ribbonItem.Id != ACADTB_LAYERCONTROL)
                            continue;
                    }
                }
            }

            // Each call adds every cached pair again, in dictionary enumeration order, which is
            // not defined; callers that need an order call Sort afterwards.
            foreach (KeyValuePair<string, string> keyValuePair in _ribbonControlDict)
            {
                this.addControlEntry(dummyRibbonControlCUI, ribbonCommands, keyValuePair.Key, keyValuePair.Value);
            }
        }

        // sort 
        internal void Sort(CommandListEntryComparer.ColumnName column, bool ascending)
        {
            // An empty or one-entry list is already in order, so no comparer is built.
            if (List.Count < 2)
                return;

            CommandListEntryComparer comparer = new CommandListEntryComparer(column, ascending);

            // ArrayList.Sort is not stable, so entries with equal names or sources may change
            // their relative order between sorts.
            InnerList.Sort(comparer);
        }
    }

    /// <summary>
    /// Orders CommandListEntry objects by one string column, chosen once at construction, in either
    /// direction.
    /// </summary>
    internal class CommandListEntryComparer : IComparer
    {
        /// <summary>
        /// Name compares CommandName and Source compares Source; any other value also falls to
        /// Source in Compare.
        /// </summary>
        public enum ColumnName { Name, Source };

        /// <summary>
        /// Both fields are set only in the constructor, so one comparer keeps the same column and
        /// direction for the whole sort.
        /// </summary>
        private ColumnName m_column;
        private bool m_ascending;

        public CommandListEntryComparer(ColumnName column, bool ascending)
        {
            m_column = column;
            m_ascending = ascending;
        }

        /// <summary>
        /// Both arguments must be CommandListEntry objects, otherwise the casts throw
        /// InvalidCastException.
        /// </summary>
        public int Compare(Object x, Object y)
        {
            string a, b;

            if (m_column == ColumnName.Name)
            {
                a = ((CommandListEntry)x).CommandName;
                b = ((CommandListEntry)y).CommandName;
            }
            else
            {
                a = ((CommandListEntry)x).Source;
                b = ((CommandListEntry)y).Source;
            }

            // string.Compare is culture-sensitive and sorts null before any string. Descending
            // order swaps the arguments instead of negating the result: for "Layer" and "Color",
            // ascending gives a positive value (Color first) and descending gives a negative one
            // (Layer first).
            if (m_ascending)
                return string.Compare(a, b);
            else
                return string.Compare(b, a);
        }
    }

}
