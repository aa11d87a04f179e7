/*
 * Picks which ribbon tabs to show from the live editor state. Each of the 63 entries in m_rules is
 * paired by its position with a private check method that reads the current selection or a system
 * variable through accessors over Application.UIBindings. Evaluate walks the entries in array
 * order. It runs a check only while that rule's tabs are not all collected yet, and it appends the
 * tabs of every check that passes. Every check catches its own exceptions and reports false, so
 * one failing lookup drops only its own rule's tabs and never stops the walk. Rules exposes the
 * same table to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// Apart from the fixed rule table, the class keeps no state between calls. Every check reads
    /// the editor state again through the accessors, so each call to Evaluate reflects the
    /// selection and system variables as they are at that moment.
    /// </summary>
    public class TabEvaluator : ITabEvaluator
    {
        #region Private Fields

        /// <summary>
        /// Evaluate reads entries by index and pairs m_rules[i] with a hardcoded check. Inserting,
        /// removing or reordering an entry without editing Evaluate the same way would pair tabs
        /// with the wrong check. The first constructor argument of each entry matches the "Rule:"
        /// name of the method that decides it, for example index 18 is "AcXrefSelected" and is
        /// decided by AcXrefSelected().
        /// </summary>
        private Rule[] m_rules = new []{
            new Rule("AcArcSelected", "Arco selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcAttributeDefinitionSelected", "Attributo selezionato", false, "Yellow", Rule.TriggerCondition.Selection ),
            new Rule("AcBlockEditorInProgress", "Modalità Editor blocchi", true, "Yellow", Rule.TriggerCondition.SystemVariable ),
            new Rule("AcBlockSelected", "Blocco selezionato", false, "Yellow", Rule.TriggerCondition.Selection ),
            new Rule("AcBodySelected", "Corpo selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcCameraSelected", "Appfoto selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcCircleSelected", "Cerchio selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcAlignedDimensionSelected", "Quota, allineata selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("Ac3PointAngularDimensionSelected", "Quota, angolare a 3 punti selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcAngularDimensionSelected", "Quota, angolare selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcArcDimensionSelected", "Quota, arco selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcDiametricDimensionSelected", "Quota, diametro selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcJoggedDimensionSelected", "Quota, ridotta selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcRadialDimensionSelected", "Quota, radiale selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcRotatedDimensionSelected", "Quota, ruotata selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcDgnUnderlaySelected", "Sottoposto DGN selezionato", false, "Cyan", Rule.TriggerCondition.Selection ),
            new Rule("AcDwfUnderlaySelected", "Sottoposto DWF selezionato", false, "Cyan", Rule.TriggerCondition.Selection ),
            new Rule("AcEllipseSelected", "Ellisse selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcXrefSelected", "Riferimento esterno selezionato", false, "Cyan", Rule.TriggerCondition.Selection ),
            new Rule("AcHelixSelected", "Elica selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcGradientSelected", "Sfumatura selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcHatchSelected", "Tratteggio selezionato", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcSolidFillHatchSelected", "Tratteggio - Riempimento solido selezionato", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcRasterImageSelected", "Immagine selezionata", false, "Cyan", Rule.TriggerCondition.Selection ),
            new Rule("AcLeadersSelected", "Direttrice selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcLineSelected", "Linea selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcPointLightsSelected", "Luci - Puntiforme selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcSpotLightsSelected", "Luci - Riflettore selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcSmoothMeshSelected", "Mesh (levigata) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcSmoothMeshFaceSubentitySelected", "Sottoentità mesh con facce (levigata) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcSmoothMeshCreaseSubentitySelected", "Sottoentità mesh senza facce (levigata) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcOneBlockMLeaderSelected", "Multidirettrice -  Blocco selezionato", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcOneTextMLeaderSelected", "Multidirettrice - Testo selezionato", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcMInsertBlockSelected", "Inserisci blocchi multipli selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcPdfUnderlaySelected", "Sottoposto PDF selezionato", false, "Cyan", Rule.TriggerCondition.Selection ),
            new Rule("AcPolyfaceMeshSelected", "Mesh poliedrica selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcPolygonMeshSelected", "Mesh poligonale selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcPointSelected", "Punto selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcPolylineSelected", "Polilinea selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("Ac3DPolylineSelected", "Polilinea (3D) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcRaySelected", "Raggio selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcRefEditInProgress", "Modalità modifica riferimento", true, "Cyan", Rule.TriggerCondition.SystemVariable ),
            new Rule("AcRegionSelected", "Regione selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcSectionSelected", "Sezione selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcShapeSelected", "Forma selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcSolidSelected", "Solido selezionato", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcSplineSelected", "Spline selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcExtrudedSurfaceSelected", "Superficie (estrusione) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcLoftedSurfaceSelected", "Superficie (loft) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcSweptSurfaceSelected", "Superficie (sweep) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcRevolvedSurfaceSelected", "Superficie (rivoluzione) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcPlanarSurfaceSelected", "Superficie (piana) selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcTableSelected", "Tabella selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcTableCellSelected", "Cella/e della tabella selezionata/e", true, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcTestBlockActive", "Modalità verifica blocco", true, "Yellow", Rule.TriggerCondition.SystemVariable ),
            new Rule("AcTextEditorInProgress", "Operazione con editor di testo in corso", true, "Blue", Rule.TriggerCondition.SystemVariable ),
            new Rule("AcMtextSelected", "Testo, multilinea selezionato", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcTextSelected", "Testo, riga singola selezionato", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcTraceSelected", "Traccia selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcToleranceSelected", "Tolleranza selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcViewportSelected", "Finestra selezionata", false, "Purple", Rule.TriggerCondition.Selection ),
            new Rule("AcWipeoutSelected", "Entità coprente selezionata", false, "Green", Rule.TriggerCondition.Selection ),
            new Rule("AcXLineSelected", "Xlinea selezionata", false, "Green", Rule.TriggerCondition.Selection )
        };

        #endregion

        #region Private Accessors

        /// <summary>
        /// Each access goes through Application.UIBindings again instead of caching a reference. A
        /// check that reads Selection several times, such as AcXrefSelected with four reads, makes
        /// a separate lookup each time.
        /// </summary>
        private Selection Selection { get { return Application.UIBindings.Collections.Selection; } }

        private CommandStack ActiveCommands { get { return Application.UIBindings.ActiveCommands; } }

        /// <summary>
        /// Checks index this by variable name and cast the Value. Whatever the lookup does for an
        /// unknown name, any exception it raises is caught by the calling check and read as false.
        /// </summary>
        private ILookup<SystemVariable> SystemVariables { get { return Application.UIBindings.SystemVariables; } }

        #endregion

        #region Public Accessors

        /// <summary>
        /// This returns the field itself, not a copy. The Rule objects a caller enumerates are the
        /// same instances whose Tabs lists Evaluate reads and appends.
        /// </summary>
        public IEnumerable<Rule> Rules { get { return m_rules; } }

        #endregion

        /// <summary>
        /// Returns true when every entry of tabs is already in selectedTabs, and false at the first
        /// missing one. An empty tabs list yields true, so Evaluate treats such a rule as already
        /// satisfied and never runs its check. Example: selectedTabs {"A","B"} with tabs {"B","C"}
        /// finds "B", misses "C" and returns false.
        /// </summary>
        private bool ContainsAll(ICollection<string> selectedTabs, List<string> tabs)
        {
            // Evaluate passes a List<string>, whose Contains scans linearly. Each call therefore
            // costs up to tabs.Count times the current length of the collected list.
            for (int i = 0; i < tabs.Count; i++)
                if (!selectedTabs.Contains(tabs[i]))
                    return false;

            return true;
        }

        #region Rule Implementations

                /// Rule: "AcArcSelected"
        private bool AcArcSelected()
        {
            // This is the pattern most checks follow: Selection.ContainsOnly with a type-name
            // string, inside a try whose catch turns any exception into false. The string passed,
            // not the method name, decides which entities match.
            try { return Selection.ContainsOnly("Arc"); } catch { return false; }
        }
                /// Rule: "AcAttributeDefinitionSelected"
        private bool AcAttributeDefinitionSelected()
        {
            try { return Selection.ContainsOnly("AttributeDefinition"); } catch { return false; }
        }
                /// Rule: "AcBlockEditorInProgress"
        private bool AcBlockEditorInProgress()
        {
            // The unboxing cast to short needs Value to be boxed as a short. Any other boxed type
            // throws InvalidCastException, and the catch reports false. The rule passes only when
            // the value equals 1.
            try { return (short)SystemVariables["BLOCKEDITOR"].Value == 1; } catch { return false; }
        }
                /// Rule: "AcBlockSelected"
        private bool AcBlockSelected()
        {
            // AcXrefSelected starts with this same "BlockReference" test. For a selected external
            // reference both rules can pass, and Evaluate adds both tab sets.
            try { return Selection.ContainsOnly("BlockReference"); } catch { return false; }
        }
                /// Rule: "AcBodySelected"
        private bool AcBodySelected()
        {
            try { return Selection.ContainsOnly("Body"); } catch { return false; }
        }
                /// Rule: "AcCameraSelected"
        private bool AcCameraSelected()
        {
            try { return Selection.ContainsOnly("Camera"); } catch { return false; }
        }
                /// Rule: "AcCircleSelected"
        private bool AcCircleSelected()
        {
            try { return Selection.ContainsOnly("Circle"); } catch { return false; }
        }
                /// Rule: "AcAlignedDimensionSelected"
        private bool AcAlignedDimensionSelected()
        {
            try { return Selection.ContainsOnly("AlignedDimension"); } catch { return false; }
        }
                /// Rule: "Ac3PointAngularDimensionSelected"
        private bool Ac3PointAngularDimensionSelected()
        {
            // The type string "Point3AngularDimension" puts its words in a different order from
            // the method name. Keep this string as it is when renaming the rule.
            try { return Selection.ContainsOnly("Point3AngularDimension"); } catch { return false; }
        }
                /// Rule: "AcAngularDimensionSelected"
        private bool AcAngularDimensionSelected()
        {
            // The angular-dimension rule matches the type string "LineAngularDimension2", not a
            // name built from the rule.
            try { return Selection.ContainsOnly("LineAngularDimension2"); } catch { return false; }
        }
                /// Rule: "AcArcDimensionSelected"
        private bool AcArcDimensionSelected()
        {
            try { return Selection.ContainsOnly("ArcDimension"); } catch { return false; }
        }
                /// Rule: "AcDiametricDimensionSelected"
        private bool AcDiametricDimensionSelected()
        {
            try { return Selection.ContainsOnly("DiametricDimension"); } catch { return false; }
        }
                /// Rule: "AcJoggedDimensionSelected"
        private bool AcJoggedDimensionSelected()
        {
            // The jogged rule passes "RadialDimensionLarge". AcRadialDimensionSelected passes
            // "RadialDimension", so the two rules look for different type-name strings.
            try { return Selection.ContainsOnly("RadialDimensionLarge"); } catch { return false; }
        }
                /// Rule: "AcRadialDimensionSelected"
        private bool AcRadialDimensionSelected()
        {
            try { return Selection.ContainsOnly("RadialDimension"); } catch { return false; }
        }
                /// Rule: "AcRotatedDimensionSelected"
        private bool AcRotatedDimensionSelected()
        {
            try { return Selection.ContainsOnly("RotatedDimension"); } catch { return false; }
        }
                /// Rule: "AcDgnUnderlaySelected"
        private bool AcDgnUnderlaySelected()
        {
            try { return Selection.ContainsOnly("DgnReference"); } catch { return false; }
        }
                /// Rule: "AcDwfUnderlaySelected"
        private bool AcDwfUnderlaySelected()
        {
            try { return Selection.ContainsOnly("DwfReference"); } catch { return false; }
        }
                /// Rule: "AcEllipseSelected"
        private bool AcEllipseSelected()
        {
            try { return Selection.ContainsOnly("Ellipse"); } catch { return false; }
        }
                /// Rule: "AcXrefSelected"
        private bool AcXrefSelected()
        {
            // After the BlockReference test, this takes the first selected item's
            // "BlockTableRecord" property value. It casts that value to ICustomTypeDescriptor to
            // reach its "IsFromExternalReference" property, and the value is read a second time to
            // serve as the component for that GetValue. Only Selection[0] is inspected. A failed
            // cast or an absent property makes the catch return false.
            try { return Selection.ContainsOnly("BlockReference") && (bool)((ICustomTypeDescriptor)Selection[0].GetProperties()["BlockTableRecord"].GetValue(Selection[0])).GetProperties()["IsFromExternalReference"].GetValue(Selection[0].GetProperties()["BlockTableRecord"].GetValue(Selection[0])); } catch { return false; }
        }
                /// Rule: "AcHelixSelected"
        private bool AcHelixSelected()
        {
            try { return Selection.ContainsOnly("Helix"); } catch { return false; }
        }
                /// Rule: "AcGradientSelected"
        private bool AcGradientSelected()
        {
            // A gradient hatch passes when the selection contains only "Hatch" and the
            // "IsGradient" value from Selection.CommonProperties is true. The next two rules both
            // require IsGradient to be false, so the gradient case never also adds their tabs.
            try { return Selection.ContainsOnly("Hatch") && (bool)Selection.CommonProperties["IsGradient"].GetValue(); } catch { return false; }
        }
                /// Rule: "AcHatchSelected"
        private bool AcHatchSelected()
        {
            // A plain pattern hatch passes only when IsHatch is true and both IsSolidFill and
            // IsGradient are false. Example: IsHatch=true, IsSolidFill=true, IsGradient=false
            // fails here and passes AcSolidFillHatchSelected instead. IsGradient=true fails both
            // this rule and the solid-fill rule.
            try { return Selection.ContainsOnly("Hatch") && (bool)Selection.CommonProperties["IsHatch"].GetValue() && !(bool)Selection.CommonProperties["IsSolidFill"].GetValue() && !(bool)Selection.CommonProperties["IsGradient"].GetValue(); } catch { return false; }
        }
                /// Rule: "AcSolidFillHatchSelected"
        private bool AcSolidFillHatchSelected()
        {
            // This passes when IsSolidFill is true and IsGradient is false. It does not read
            // IsHatch, unlike the plain-hatch rule.
            try { return Selection.ContainsOnly("Hatch") && (bool)Selection.CommonProperties["IsSolidFill"].GetValue() && !(bool)Selection.CommonProperties["IsGradient"].GetValue(); } catch { return false; }
        }
                /// Rule: "AcRasterImageSelected"
        private bool AcRasterImageSelected()
        {
            try { return Selection.ContainsOnly("RasterImage"); } catch { return false; }
        }
                /// Rule: "AcLeadersSelected"
        private bool AcLeadersSelected()
        {
            try { return Selection.ContainsOnly("Leader"); } catch { return false; }
        }
                /// Rule: "AcLineSelected"
        private bool AcLineSelected()
        {
            try { return Selection.ContainsOnly("Line"); } catch { return false; }
        }
                /// Rule: "AcPointLightsSelected"
        private bool AcPointLightsSelected()
        {
            // The "LightType" value is cast to the DrawableType enum and compared with PointLight.
            // The spot-light rule below reads the same property and compares it with SpotLight, so
            // one light type cannot pass both.
            try { return Selection.ContainsOnly("Lights") && (DrawableType)Selection.CommonProperties["LightType"].GetValue() == DrawableType.PointLight; } catch { return false; }
        }
                /// Rule: "AcSpotLightsSelected"
        private bool AcSpotLightsSelected()
        {
            try { return Selection.ContainsOnly("Lights") && (DrawableType)Selection.CommonProperties["LightType"].GetValue() == DrawableType.SpotLight; } catch { return false; }
        }
                /// Rule: "AcSmoothMeshSelected"
        private bool AcSmoothMeshSelected()
        {
            try { return Selection.ContainsOnly("SubDMesh"); } catch { return false; }
        }
                /// Rule: "AcSmoothMeshFaceSubentitySelected"
        private bool AcSmoothMeshFaceSubentitySelected()
        {
            // This does not test ContainsOnly. It requires the "ParentType" common property, cast
            // to Type, to have the simple Name "SubDMesh", and the selection to contain at least
            // one "FaceSubEntity". A missing property or a null value throws and yields false.
            try { return ((Type)Selection.CommonProperties["ParentType"].GetValue()).Name == "SubDMesh" && Selection.ContainsAny("FaceSubEntity"); }
            catch { return false; }
        }
                /// Rule: "AcSmoothMeshCreaseSubentitySelected"
        private bool AcSmoothMeshCreaseSubentitySelected()
        {
            // This uses the same ParentType test as the face rule but requires that no
            // "FaceSubEntity" is present. When ParentType reads as SubDMesh, exactly one of the
            // two subentity rules passes.
            try { return ((Type)Selection.CommonProperties["ParentType"].GetValue()).Name == "SubDMesh" && !Selection.ContainsAny("FaceSubEntity"); }
            catch { return false; }
        }
                /// Rule: "AcOneBlockMLeaderSelected"
        private bool AcOneBlockMLeaderSelected()
        {
            // The property is cast to PropertyDescriptor and read with GetValue(null), with no
            // component passed. The result is compared with the BlockContent member of
            // ContentType. The text rule below compares the same value with MTextContent.
            try { return Selection.ContainsOnly("MLeader") && (ContentType)((PropertyDescriptor)Selection.CommonProperties["ContentType"]).GetValue(null) == ContentType.BlockContent; } catch { return false; }
        }
                /// Rule: "AcOneTextMLeaderSelected"
        private bool AcOneTextMLeaderSelected()
        {
            try { return Selection.ContainsOnly("MLeader") && (ContentType)((PropertyDescriptor)Selection.CommonProperties["ContentType"]).GetValue(null) == ContentType.MTextContent; } catch { return false; }
        }
                /// Rule: "AcMInsertBlockSelected"
        private bool AcMInsertBlockSelected()
        {
            try { return Selection.ContainsOnly("MInsertBlock"); } catch { return false; }
        }
                /// Rule: "AcPdfUnderlaySelected"
        private bool AcPdfUnderlaySelected()
        {
            try { return Selection.ContainsOnly("PdfReference"); } catch { return false; }
        }
                /// Rule: "AcPolyfaceMeshSelected"
        private bool AcPolyfaceMeshSelected()
        {
            try { return Selection.ContainsOnly("PolyFaceMesh"); } catch { return false; }
        }
                /// Rule: "AcPolygonMeshSelected"
        private bool AcPolygonMeshSelected()
        {
            try { return Selection.ContainsOnly("PolygonMesh"); } catch { return false; }
        }
                /// Rule: "AcPointSelected"
        private bool AcPointSelected()
        {
            // Points match the type string "DBPoint", not "Point".
            try { return Selection.ContainsOnly("DBPoint"); } catch { return false; }
        }
                /// Rule: "AcPolylineSelected"
        private bool AcPolylineSelected()
        {
            try { return Selection.ContainsOnly("Polyline"); } catch { return false; }
        }
                /// Rule: "Ac3DPolylineSelected"
        private bool Ac3DPolylineSelected()
        {
            try { return Selection.ContainsOnly("Polyline3d"); } catch { return false; }
        }
                /// Rule: "AcRaySelected"
        private bool AcRaySelected()
        {
            try { return Selection.ContainsOnly("Ray"); } catch { return false; }
        }
                /// Rule: "AcRefEditInProgress"
        private bool AcRefEditInProgress()
        {
            // The value is cast to string. Both null and "" count as not in progress, so only a
            // non-empty REFEDITNAME passes.
            try { return !string.IsNullOrEmpty((string)SystemVariables["REFEDITNAME"].Value); } catch { return false; }
        }
                /// Rule: "AcRegionSelected"
        private bool AcRegionSelected()
        {
            try { return Selection.ContainsOnly("Region"); } catch { return false; }
        }
                /// Rule: "AcSectionSelected"
        private bool AcSectionSelected()
        {
            try { return Selection.ContainsOnly("Section"); } catch { return false; }
        }
                /// Rule: "AcShapeSelected"
        private bool AcShapeSelected()
        {
            try { return Selection.ContainsOnly("Shape"); } catch { return false; }
        }
                /// Rule: "AcSolidSelected"
        private bool AcSolidSelected()
        {
            // Solids match "Solid3d". "Body" and "Region" are checked by their own rules.
            try { return Selection.ContainsOnly("Solid3d"); } catch { return false; }
        }
                /// Rule: "AcSplineSelected"
        private bool AcSplineSelected()
        {
            try { return Selection.ContainsOnly("Spline"); } catch { return false; }
        }
                /// Rule: "AcExtrudedSurfaceSelected"
        private bool AcExtrudedSurfaceSelected()
        {
            try { return Selection.ContainsOnly("ExtrudedSurface"); } catch { return false; }
        }
                /// Rule: "AcLoftedSurfaceSelected"
        private bool AcLoftedSurfaceSelected()
        {
            try { return Selection.ContainsOnly("LoftedSurface"); } catch { return false; }
        }
                /// Rule: "AcSweptSurfaceSelected"
        private bool AcSweptSurfaceSelected()
        {
            try { return Selection.ContainsOnly("SweptSurface"); } catch { return false; }
        }
                /// Rule: "AcRevolvedSurfaceSelected"
        private bool AcRevolvedSurfaceSelected()
        {
            try { return Selection.ContainsOnly("RevolvedSurface"); } catch { return false; }
        }
                /// Rule: "AcPlanarSurfaceSelected"
        private bool AcPlanarSurfaceSelected()
        {
            try { return Selection.ContainsOnly("PlaneSurface"); } catch { return false; }
        }
                /// Rule: "AcTableSelected"
        private bool AcTableSelected()
        {
            try { return Selection.ContainsOnly("Table"); } catch { return false; }
        }
                /// Rule: "AcTableCellSelected"
        private bool AcTableCellSelected()
        {
            // This does not use ContainsOnly. It needs exactly one selected item whose
            // "HasSubSelection" property reads true. With zero or several items the Count test
            // fails first, and Selection[0] is never read.
            try { return Selection.Count == 1 && (bool)Selection[0].GetProperties()["HasSubSelection"].GetValue(Selection[0]); } catch { return false; }
        }
                /// Rule: "AcTestBlockActive"
        private bool AcTestBlockActive()
        {
            // This uses the same short-unboxing rule as the block-editor check: only a short value
            // of 1 passes, and a wrong boxed type yields false.
            try { return (short)SystemVariables["BLOCKTESTWINDOW"].Value == 1; } catch { return false; }
        }
                /// Rule: "AcTextEditorInProgress"
        private bool AcTextEditorInProgress()
        {
            // TEXTEDITOR follows the same pattern. This check reads a system variable and does not
            // depend on the selection.
            try { return (short)SystemVariables["TEXTEDITOR"].Value == 1; } catch { return false; }
        }
                /// Rule: "AcMtextSelected"
        private bool AcMtextSelected()
        {
            try { return Selection.ContainsOnly("MText"); } catch { return false; }
        }
                /// Rule: "AcTextSelected"
        private bool AcTextSelected()
        {
            // Single-line text matches "DBText", and multiline text matches "MText" in the rule
            // above. The two strings are distinct.
            try { return Selection.ContainsOnly("DBText"); } catch { return false; }
        }
                /// Rule: "AcTraceSelected"
        private bool AcTraceSelected()
        {
            try { return Selection.ContainsOnly("Trace"); } catch { return false; }
        }
                /// Rule: "AcToleranceSelected"
        private bool AcToleranceSelected()
        {
            try { return Selection.ContainsOnly("Tolerance"); } catch { return false; }
        }
                /// Rule: "AcViewportSelected"
        private bool AcViewportSelected()
        {
            try { return Selection.ContainsOnly("Viewport"); } catch { return false; }
        }
                /// Rule: "AcWipeoutSelected"
        private bool AcWipeoutSelected()
        {
            try { return Selection.ContainsOnly("Wipeout"); } catch { return false; }
        }
                /// Rule: "AcXLineSelected"
        private bool AcXLineSelected()
        {
            // This is the last check, paired with m_rules[62], the final array entry.
            try { return Selection.ContainsOnly("Xline"); } catch { return false; }
        }

        #endregion


        /// <summary>
        /// Returns the tabs of every rule whose check passes, in rule order. The tabs of a rule
        /// that passes earlier come before those of rules that pass later.
        /// </summary>
        public ICollection<string> Evaluate(Rule.TriggerCondition trigger)
        {
            // A new list is built on each call, so results from earlier calls never carry over.
            List<string> selectedTabs = new List<string>();

            // Each pair of lines loads entry i and runs the check hardcoded for that position. The
            // index and the method must stay in step with the array order.
            Rule rule = m_rules[0];
            // && short-circuits, so the check runs only if some of this rule's tabs are still
            // missing. AddRange appends the whole list, including tabs already present. Example:
            // with {"A"} collected and rule tabs {"A","B"}, the result becomes {"A","A","B"}.
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcArcSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[1];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcAttributeDefinitionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[2];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcBlockEditorInProgress()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[3];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcBlockSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[4];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcBodySelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[5];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcCameraSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[6];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcCircleSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[7];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcAlignedDimensionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[8];
            if (!ContainsAll(selectedTabs, rule.Tabs) && Ac3PointAngularDimensionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[9];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcAngularDimensionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[10];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcArcDimensionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[11];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcDiametricDimensionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[12];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcJoggedDimensionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[13];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcRadialDimensionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[14];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcRotatedDimensionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[15];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcDgnUnderlaySelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[16];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcDwfUnderlaySelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[17];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcEllipseSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[18];
            // This xref check follows the block check at index 3, whose "BlockReference" test it
            // shares. If index 3 already added every xref tab, the xref check is skipped entirely.
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcXrefSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[19];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcHelixSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[20];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcGradientSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[21];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcHatchSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[22];
            // The three hatch rules at indices 20 to 22 split hatches by their IsGradient, IsHatch
            // and IsSolidFill flags, so at most one of them passes for a given set of flag values.
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSolidFillHatchSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[23];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcRasterImageSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[24];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcLeadersSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[25];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcLineSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[26];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcPointLightsSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[27];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSpotLightsSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[28];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSmoothMeshSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[29];
            // The two mesh-subentity checks at indices 29 and 30 are mutually exclusive on
            // ContainsAny("FaceSubEntity"), so at most one of them adds tabs.
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSmoothMeshFaceSubentitySelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[30];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSmoothMeshCreaseSubentitySelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[31];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcOneBlockMLeaderSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[32];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcOneTextMLeaderSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[33];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcMInsertBlockSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[34];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcPdfUnderlaySelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[35];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcPolyfaceMeshSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[36];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcPolygonMeshSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[37];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcPointSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[38];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcPolylineSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[39];
            if (!ContainsAll(selectedTabs, rule.Tabs) && Ac3DPolylineSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[40];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcRaySelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[41];
            // This system-variable rule sits among the selection rules. Because of that, its tabs
            // can land in the middle of the result rather than at the end.
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcRefEditInProgress()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[42];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcRegionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[43];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSectionSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[44];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcShapeSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[45];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSolidSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[46];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSplineSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[47];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcExtrudedSurfaceSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[48];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcLoftedSurfaceSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[49];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcSweptSurfaceSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[50];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcRevolvedSurfaceSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[51];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcPlanarSurfaceSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[52];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcTableSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[53];
            // The table-cell check needs exactly one selected item. The table rule at index 52
            // instead tests ContainsOnly("Table"), and the two checks run independently.
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcTableCellSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[54];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcTestBlockActive()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[55];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcTextEditorInProgress()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[56];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcMtextSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[57];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcTextSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[58];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcTraceSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[59];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcToleranceSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[60];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcViewportSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[61];
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcWipeoutSelected()) selectedTabs.AddRange(rule.Tabs);
            rule = m_rules[62];
            // Index 62 is the last entry. A rule appended to m_rules needs its own pair of lines
            // here, or its check is never called.
            if (!ContainsAll(selectedTabs, rule.Tabs) && AcXLineSelected()) selectedTabs.AddRange(rule.Tabs);

            // The List is returned as ICollection. It is empty when no check passes and may
            // contain duplicate tab names.
            return selectedTabs;
        }
    }
}
