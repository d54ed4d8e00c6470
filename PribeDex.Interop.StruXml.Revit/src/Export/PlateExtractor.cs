/*
 * Turns analytical floors and walls into export items (slabs, profiled and timber panels,
 * fictitious shells, diaphragms and covers), collected in the nested GenericPlates container. For
 * each element it reads the Identity stored on the analytical model and on its host, and returns
 * early when neither one passes ValidForExport. Otherwise it extracts contours and eccentricity,
 * resolves the mapped material, and either creates new identities or refreshes the existing ones.
 * It then builds one item or several pieces, writes the identities back and logs the outcome.
 * Walls can take edge connections either generated for every edge or read from wall parameters
 * against a library cached on the instance. ProcessFloors and ProcessWalls run this over a
 * collection and report progress once per element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using static PribeDex.Interop.MaterialMap;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.ViewModels.Export;
using MaterialsVM = PribeDex.Interop.StruXml.Revit.ViewModels.Export.MaterialsVM;
using Material = Autodesk.Revit.DB.Material;
using Pair = PribeDex.Interop.MaterialMap.Pair;
using PribeDex.Interop.StruXml.Revit.ViewModels;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Besides the base-class state, the only state kept here is the edgeConnections cache, which
    /// lasts across calls on the same instance.
    /// </summary>
    internal class PlateExtractor : BaseExtractor
    {
        /// <summary>
        /// Everything the extraction needs comes through the base parameters; nothing extra is set
        /// up here.
        /// </summary>
        public PlateExtractor( BaseExtractorParams baseParams ) : base( baseParams )
        {
        }

        /// <summary>
        /// Processes Revit floor type and returns converted floor to GenericPlates structure.
        /// </summary>
        public GenericPlates ProcessFloor( AnalyticalElement<FloorType> analyticalElement )
        {
            #region Element parameters

            // A floor is tracked by two identities, one on the analytical model, which supplies
            // the geometry, and one on the physical host element.
            var analyticalModel = analyticalElement.Model;
            var host = analyticalElement.Host;

            // Either lookup may yield null; a null in either one later makes the whole floor count
            // as Added, with two fresh GUIDs.
            var hostIdentity = AnalyticalSchemas.GetEntity<Identity>( analyticalElement.Host );
            var modelIdentity = AnalyticalSchemas.GetEntity<Identity>( analyticalElement.Model );
            // Category, type name and analytical id form the argument array sent with every log
            // entry for this element, and the report item carries the same three values.
            var schemaIdentifier = new string[] { "Floor", analyticalElement.Type.Name, analyticalModel.Id.ToString() };
            // The report starts as NotExported and is switched to Exported only on the success
            // paths; GUID stays null when the model has no stored identity.
            var report = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Floor",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = modelIdentity?.Guid.ToString(),
            };

            #endregion

            // The floor is skipped only when both identities fail ValidForExport; passing either
            // one is enough to go on to a full export.
            if ( !ValidForExport( hostIdentity ) && !ValidForExport( modelIdentity ) )
            {
                Report( LogEntry.General(
                    report,
                    CreateShowElementAction( analyticalModel ),
                    Resources.NoChanges,
                    schemaIdentifier ) );
                // A null result makes ProcessFloors add nothing for this floor.
                return null;
            }

            #region Slab contours and eccentricity

            // Each inner list is the contour set of one floor region; more than one region makes
            // the floor be exported in pieces further down.
            List<List<Contour_type>> contours;
            Ver_align eccentricity;

            try
            {
                contours = AnalyticalDataExtractor.GetSlabContours( analyticalModel );
                eccentricity = AnalyticalDataExtractor.GetFloorEccentricity( analyticalModel );
            }
            catch ( InvalidOperationException ioe )
            {
                // An InvalidOperationException is judged by the host's STRUCTURAL_ANALYTICAL_MODEL
                // parameter. A missing parameter or a value of 0 is logged as a lack of analytical
                // model, and any other value as a general failure carrying the exception message.
                var analyticalParameter = host.get_Parameter( BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL );
                if ( analyticalParameter == null || analyticalParameter.AsInteger() == 0 )
                {
                    Report( LogEntry.Error(
                        report,
                        CreateShowElementAction( analyticalModel ),
                        Resources.LackOfAnalyticalModel,
                        schemaIdentifier ) );
                }
                else
                {
                    Report( LogEntry.Error(
                        report,
                        CreateShowElementAction( analyticalModel ),
                        Resources.ElementExportFailedWithError,
                        PribeDex.Interop.Common.Summarize(schemaIdentifier, ioe.Message) ) );
                }
                // None of the extraction failure exits write identities back to the elements.
                return null;
            }
            catch ( ArgumentException ae )
            {
                // Argument errors and bad geometry are both logged with the exception message
                // summarised into the identifier array.
                Report( LogEntry.Error(
                    report,
                    CreateShowElementAction( analyticalModel ),
                    Resources.ElementExportFailedWithError,
                    PribeDex.Interop.Common.Summarize(schemaIdentifier, ae.Message) ) );
                return null;
            }
            catch ( BadGeometryException bge )
            {
                Report( LogEntry.Error(
                    report,
                    CreateShowElementAction( analyticalModel ),
                    Resources.ElementExportFailedWithError,
                    PribeDex.Interop.Common.Summarize(schemaIdentifier, bge.Message) ) );
                return null;
            }

            #endregion

            #region Material

            // The identifier picks the kind of item built. The literals tested below are "Floor",
            // "Fictitious shell", "Diaphragm", "Cover" and "Timber panel"; anything else becomes a
            // profiled panel whose section is chosen from the same string.
            string identifier = MaterialsVM.GetFloorIdentifier( analyticalModel );

            // When the identifier needs no material, the && below short-circuits, so
            // GetStructuralMaterialAndThickness is never called and material stays null with
            // thickness 0.
            Material material = null;
            double thickness = 0;

            if ( MaterialsVM.FloorHaveMaterialByIdentifier( identifier ) &&
                 !analyticalElement.Type.GetStructuralMaterialAndThickness( out material, out thickness ) )
            {
                // Only kinds that need a material stop here, and only when the floor type reports
                // no structural material and thickness.
                Report( LogEntry.Error(
                    report,
                    CreateShowElementAction( host ),
                    Resources.ElementStructuralMaterialNotAssigned,
                    schemaIdentifier ) );
                return null;
            }

            // FindForeign with first: true looks up the mapping for the material's UniqueId; with
            // no material the pair stays null.
            IEnumerable<Pair> materialPair = material == null ?
                null : materialMap.FindForeign( material.UniqueId, first: true );

            // For kinds that need a material, a null or empty mapping stops the export. Other
            // kinds continue with complexMaterial left null.
            if ( MaterialsVM.FloorHaveMaterialByIdentifier( identifier ) )
            {
                if ( materialPair == null || materialPair.Count() == 0 )
                {
                    Report( LogEntry.Error(
                        report,
                        CreateShowElementAction( host ),
                        Resources.ElementHasNoMappedMaterial,
                        schemaIdentifier ) );

                    return null;
                }
            }

            // Only the first pair is used; its Native id becomes the Complex_material reference on
            // slabs and profiled panels.
            string complexMaterial = materialPair == null
                ? null : materialPair.First().Native.Id;

            #endregion

            #region Create or recognize identity

            // Modified is the default and changes to Added only when a new identity pair has to be
            // made.
            Modification_type action = Modification_type.Modified;

            // Identifies new floor.
            if ( modelIdentity == null || hostIdentity == null )
            {
                // Both identities are replaced even when only one was missing, so a half-tracked
                // floor gets two new GUIDs and is exported as new.
                action = Modification_type.Added;
                hostIdentity = new Identity( Guid.NewGuid(), StruXmlTime.Now, false );
                modelIdentity = new Identity( Guid.NewGuid(), StruXmlTime.Now, false );
            }
            else // Identifies existing floor.
            {
                // HasChanged is cleared on both before Identity.Improve, which takes them by ref
                // and may hand back other instances; whichever instances come back are the ones
                // stored later.
                hostIdentity.HasChanged = false;
                modelIdentity.HasChanged = false;

                Identity.Improve( ref modelIdentity, ref hostIdentity );
            }

            #endregion

            // The analysis setting matters only for covers, where a one-way slab gives the cover a
            // load-bearing direction.
            AnalyzeAs analyzeAs = analyticalElement.Model.GetAnalyzeAs();

            // The ternary chain maps the identifier to a short type-name code passed to GetFDId
            // with the model. Unlisted identifiers fall back to ProfiledPanelName, matching the
            // else branch that builds a profiled panel; for example "Cover" gives "CO".
            string materialFDId = GetFDId( analyticalModel,
                identifier == "Floor" ? SlabName :
                identifier == "Fictitious shell" ? VirtualShellName :
                identifier == "Diaphragm" ? DiaphragmName :
                identifier == "Cover" ? CoverName :
                identifier == "Timber panel" ? TimberPanelName : ProfiledPanelName );

            #region Single floor region

            // A single-region floor becomes one item that uses the identity GUIDs directly, so no
            // shard GUID list is added to the identities.
            if ( contours.Count == 1 )
            {
                // The identities are stored before the item is built, so they are already written
                // if a builder throws afterwards.
                AnalyticalSchemas.SetEntity<Identity>( analyticalModel, modelIdentity );
                AnalyticalSchemas.SetEntity<Identity>( host, hostIdentity );

                GenericPlates single;
                if ( identifier == "Floor" )
                {
                    // Only the Floor kind uses both GUIDs, the model one for the slab part and the
                    // host one for the slab; every other kind uses the host GUID alone.
                    single = CreateFloor( contours[0], action, eccentricity, thickness, modelIdentity, hostIdentity,
                        modelIdentity.Guid.ToString(), hostIdentity.Guid.ToString(), complexMaterial, materialFDId );
                }
                else if ( identifier == "Fictitious shell" )
                {
                    single = CreateFictitiousShell( contours[0], action, hostIdentity, hostIdentity.Guid.ToString(), materialFDId );
                }
                else if ( identifier == "Diaphragm" )
                {
                    single = CreateDiaphragm( contours[0], action, hostIdentity, hostIdentity.Guid.ToString(), materialFDId );
                }
                else if ( identifier == "Cover" )
                {
                    // A cover gets a direction only when analysed as a one-way slab; otherwise
                    // null is passed.
                    var loadBearingDirection = analyzeAs == AnalyzeAs.SlabOneWay ? FloorSpanDirection( host ) : null;
                    single = CreateCover( contours[0], loadBearingDirection, action, hostIdentity,
                        hostIdentity.Guid.ToString(), materialFDId );
                }
                else if ( identifier == "Timber panel" )
                {
                    // Timber and profiled panels always take the span direction from the host
                    // floor, whatever the analysis setting.
                    var spanDirection = FloorSpanDirection( host );
                    single = CreateTimberPanel( spanDirection, contours[0], action, eccentricity, thickness,
                        hostIdentity, hostIdentity.Guid.ToString(), materialFDId );
                }
                else
                {
                    var spanDirection = FloorSpanDirection( host );
                    single = CreatePanel( spanDirection, contours[0], action, eccentricity, hostIdentity,
                        hostIdentity.Guid.ToString(), complexMaterial, identifier, materialFDId );
                }

                // Reaching this point means the item was built, so the shared report is marked
                // Exported before logging.
                report.AttributeOperation = ExtendedReportItemData.Exported;
                Report( LogEntry.Success(
                    report,
                    CreateShowElementAction( host ),
                    Resources.ElementSuccessfullyExported,
                    schemaIdentifier ) );
                return single;
            }

            #endregion

            #region Floor in pieces

            // Each region needs its own GUID. SetItemGuids reads a space-separated list from the
            // identity's AdditionalData and tops it up to twice the region count, so pieces get
            // the same GUIDs again on a later export as long as the stored list is kept. guids
            // come from the model identity and panelNames from the host identity.
            var guids = SetItemGuids( ref modelIdentity, contours.Count );
            var panelNames = SetItemGuids( ref hostIdentity, contours.Count );

            // The identities are stored after SetItemGuids, because that call may have added or
            // replaced the GUID list in their AdditionalData.
            AnalyticalSchemas.SetEntity<Identity>( analyticalModel, modelIdentity );
            AnalyticalSchemas.SetEntity<Identity>( host, hostIdentity );

            // The cover direction does not depend on the region, so it is worked out once; timber
            // and profiled panels recompute FloorSpanDirection for each piece.
            Point_type_3d coverDirection = null;
            if ( identifier == "Cover" && analyzeAs == AnalyzeAs.SlabOneWay )
            {
                coverDirection = FloorSpanDirection( host );
            }

            GenericPlates pieces = new GenericPlates();
            for ( int i = 0; i < contours.Count; i++ )
            {
                if ( identifier == "Floor" )
                {
                    // Indexing by i is in range because both GUID lists hold at least 2 *
                    // contours.Count entries.
                    pieces.Add( CreateFloor( contours[i], action, eccentricity, thickness, modelIdentity, hostIdentity,
                        guids[i], panelNames[i], complexMaterial, materialFDId ) );
                }
                else if ( identifier == "Fictitious shell" )
                {
                    pieces.Add( CreateFictitiousShell( contours[i], action, hostIdentity, panelNames[i], materialFDId ) );
                }
                else if ( identifier == "Diaphragm" )
                {
                    pieces.Add( CreateDiaphragm( contours[i], action, hostIdentity, panelNames[i], materialFDId ) );
                }
                else if ( identifier == "Cover" )
                {
                    pieces.Add( CreateCover( contours[i], coverDirection, action, hostIdentity, panelNames[i], materialFDId ) );
                }
                else if ( identifier == "Timber panel" )
                {
                    pieces.Add( CreateTimberPanel( FloorSpanDirection( host ), contours[i], action, eccentricity, thickness,
                        hostIdentity, panelNames[i], materialFDId ) );
                }
                else
                {
                    pieces.Add( CreatePanel( FloorSpanDirection( host ), contours[i], action, eccentricity, hostIdentity,
                        panelNames[i], complexMaterial, identifier, materialFDId ) );
                }
            }

            report.AttributeOperation = ExtendedReportItemData.Exported;
            // A timber floor in pieces is logged as a plain success, while every other kind logs
            // the piece count through GetExtended.
            if ( identifier == "Timber panel" )
            {
                Report( LogEntry.Success(
                    report,
                    CreateShowElementAction( host ),
                    Resources.ElementSuccessfullyExported,
                    schemaIdentifier ) );
            }
            else
            {
                Report( LogEntry.Success(
                    report,
                    CreateShowElementAction( host ),
                    Resources.FloorSuccesfullyExportedInPieces,
                    schemaIdentifier.GetExtended( pieces.Count.ToString() ) ) );
            }
            // The pieces container holds one item per region, all in the list that matches the
            // floor kind.
            return pieces;

            #endregion
        }

        /// <summary>
        /// Builds a Plate-type slab with one part whose local axes are global X and Y and whose
        /// origin is the XY centre of the contours. The part takes its Last_change from the model
        /// identity and the slab takes its Last_change from the host identity.
        /// </summary>
        private Slab_type CreateFloor( List<Contour_type> contours, Modification_type action, Ver_align eccentricity,
            double thickness, Identity modelIdentity, Identity hostIdentity, string modelGuid, string hostGuid,
                string complexMaterial, string name )
        {
            Point_type_3d center = contours.CenterXY();

            var p1 = new Slab_part_type( true ) // Create new plate part
            {
                Action = action,
                Contour = contours,
                Alignment = eccentricity,
                Name = name,
                Hash_order_id = "0",
                Ortho_ratio = 1.0,
                Local_x = Point_type_3d.UnitX,
                Local_y = Point_type_3d.UnitY,
                Local_pos = center,
                Last_change = modelIdentity.LastChangedDate,
                Align_offset = 0.0,
                Ortho_alfa = 0.0,
                Complex_material = complexMaterial,
                Guid = modelGuid
            };

            // Only one thickness value is added, placed at the same centre point used as the local
            // origin.
            p1.Thickness.Add( new Location_value( center.X, center.Y, center.Z, thickness ) );

            return new Slab_type( true ) // Create new floor item
            {
                Slab_part = new List<Slab_part_type>() { p1 },
                Last_change = hostIdentity.LastChangedDate,
                Action = action,
                Type = Slabtype.Plate,
                Guid = hostGuid
            };
        }

        /// <summary>
        /// Builds a concrete profiled panel. panelType, the identifier, selects a fixed thickness
        /// and section GUID pair by exact string match, and any other name takes the default pair.
        /// The anchor is the first point of the first edge of the first contour, so the contour
        /// list and its first edge must not be empty.
        /// </summary>
        private Panel_type CreatePanel( Point_type_3d spanDirection, List<Contour_type> contours, Modification_type action,
            Ver_align eccentricity, Identity identity, string guid, string complexMaterial, string panelType, string name )
        {
            double panelThickness;
            string sectionGuid;
            switch ( panelType )
            {
                case "Hollow Core: HD-F 120-20":
                    panelThickness = 0.18179125178241;
                    sectionGuid = "dfee187e-fef5-4a85-bdeb-bb588b0d7137";
                    break;
                case "Hollow Core: HD-F 120-27":
                    panelThickness = 0.258168842860626;
                    sectionGuid = "2f6b5d29-adda-4fab-bf70-5e4b81a3eb3e";
                    break;
                case "Hollow Core: HD-F 120-32":
                    panelThickness = 0.28695968198006;
                    sectionGuid = "2f5a008b-116f-4e9e-831c-d6b3fe7a3d2a";
                    break;
                default:
                    panelThickness = 0.339953886025763;
                    sectionGuid = "0b3fb96c-6e0a-47b6-9a9e-57c625b8a802";
                    break;
            }

            var anchorPoint = contours.First().Edge.First().Point.First();

            // Internal stiffness sets stiffBaseValue only on Mov_x and Mov_y, external stiffness
            // adds Mov_z, and every Rot component is 0.
            var internalStiffness = new Stiffness_with_friction()
            {
                Mov_x = new Stiff_base_type( stiffBaseValue ),
                Rot_x = new Stiff_base_type( 0.0 ),
                Mov_y = new Stiff_base_type( stiffBaseValue ),
                Rot_y = new Stiff_base_type( 0.0 ),
                Mov_z = new Stiff_base_type( 0.0 ),
                Rot_z = new Stiff_base_type( 0.0 ),
            };
            var externalStiffness = new Stiffness_with_friction()
            {
                Mov_x = new Stiff_base_type( stiffBaseValue ),
                Rot_x = new Stiff_base_type( 0.0 ),
                Mov_y = new Stiff_base_type( stiffBaseValue ),
                Rot_y = new Stiff_base_type( 0.0 ),
                Mov_z = new Stiff_base_type( stiffBaseValue ),
                Rot_z = new Stiff_base_type( 0.0 ),
            };

            // Both moving flags are set to local in the initializer; every other property is
            // assigned afterwards.
            var panel = new Panel_type()
            {
                Internal_moving_local = true,
                External_moving_local = true
            };
            panel.Region = new Region_type() { Contour = contours };
            panel.Alignment = eccentricity;
            panel.Align_offset = 0.0;
            panel.Thickness = panelThickness;
            panel.Name = name;
            panel.Panelname = "A";
            panel.Last_change = identity.LastChangedDate;
            panel.Action = action;
            panel.Guid = guid;
            panel.Complex_material = complexMaterial;
            panel.Complex_section = sectionGuid;
            panel.Type = Paneltype.Concrete;
            panel.Gap = 0.003;
            panel.Orthotropy = 1.0;
            panel.Direction = spanDirection;
            panel.Anchor_point = anchorPoint;
            // The choice tag given to Set names which of the two stiffness objects is stored.
            panel.Set( ItemsChoiceType2.Internal_stiffness, internalStiffness );
            panel.Set( ItemsChoiceType2.External_stiffness, externalStiffness );
            return panel;
        }

        /// <summary>
        /// Builds a timber panel that points to the single fixed timber panel type whose library
        /// entry comes from GetTimberPanelType. Thickness is taken from the element, and the anchor
        /// is the first point of the first contour.
        /// </summary>
        private Panel_type CreateTimberPanel( Point_type_3d spanDirection, List<Contour_type> contours, Modification_type action,
            Ver_align eccentricity, double thickness, Identity identity, string guid, string name )
        {
            var anchorPoint = contours.First().Edge.First().Point.First();
            var region = new Region_type() { Contour = contours };

            // Every timber panel gets the same fixed partial factors and service class,
            // independent of the element.
            var applicationData = new Panel_typeTimber_application_data()
            {
                Panel_type = GetTimberPanelTypeGUID(),
                Factors = new Timber_factors_type()
                {
                    Gamma_m_u = 1.3,
                    Gamma_m_as = 1.0,
                    Kdef_U = 0.0,
                    Kdef_Sq = 0.6,
                    Kdef_Sf = 0.6,
                    Kdef_Sc = 0.6,
                    Service_class = "0",
                    System_factor = 1.0
                }
            };

            // External rigidity uses stiffBaseValue in every motion direction and 0 for every
            // rotation.
            var rigidity = new Rigidity_data_type3();
            rigidity.Motions = new Stiffness_type()
            {
                X_neg = stiffBaseValue,
                X_pos = stiffBaseValue,
                Y_neg = stiffBaseValue,
                Y_pos = stiffBaseValue,
                Z_neg = stiffBaseValue,
                Z_pos = stiffBaseValue
            };
            rigidity.Rotations = new Stiffness_type()
            {
                X_neg = 0.0,
                X_pos = 0.0,
                Y_neg = 0.0,
                Y_pos = 0.0,
                Z_neg = 0.0,
                Z_pos = 0.0
            };

            // Local_pos is the centre of the bounding cuboid of the first contour, while
            // Anchor_point is that contour's first point.
            var panel = new Panel_type()
            {
                Type = Paneltype.Timber,
                External_moving_local = true,
                Panelname = "A",
                Gap = 0.01,
                Orthotropy = 1.0,
                Thickness = thickness,
                Alignment = eccentricity,
                Align_offset = 0.0,
                Guid = guid,
                Last_change = identity.LastChangedDate,
                Action = action,
                Name = name,
                Timber_application_data = applicationData,
                Region = region,
                Direction = spanDirection,
                Anchor_point = anchorPoint,
                Local_pos = contours[0].GetCuboid().Center
            };
            // The single internal panel shares the Region object of the panel and gets a new GUID
            // on every call, so this GUID differs between exports.
            panel.Internal_panels = new List<Internal_panel_type>()
            {
                new Internal_panel_type() { Guid = Guid.NewGuid().ToString(), Region = region }
            };
            panel.Set( ItemsChoiceType2.External_rigidity, rigidity );
            return panel;
        }

        /// <summary>
        /// Builds a fictitious shell with fixed Density, T1, T2, Alfa values and stiffness
        /// matrices. Only the region, name, GUID, action and change date come from the element.
        /// </summary>
        private Virtual_shell_type CreateFictitiousShell( List<Contour_type> contours, Modification_type action,
            Identity identity, string guid, string name )
        {
            // The local origin is the first contour's first point, and the axes are global X and
            // Y.
            var localPosition = contours.First().Edge.First().Point.First();

            return new Virtual_shell_type()
            {
                Action = action,
                Region = new Region_type() { Contour = contours },
                Name = name,
                Hash_order_id = "0",
                Local_x = Point_type_3d.UnitX,
                Local_y = Point_type_3d.UnitY,
                Local_pos = localPosition,
                Last_change = identity.LastChangedDate,
                Guid = guid,
                Density = 1.0,
                T1 = 0.1,
                T2 = 0.1,
                Alfa_1 = 1e-05,
                Alfa_2 = 1e-05,
                Membrane_stiffness = new Stiffness_matrix_4_type() { Xx = 10000.0, Xy = 5000.0, Yy = 10000.0, Gxy = 10000.0 },
                Flexural_stiffness = new Stiffness_matrix_4_type() { Xx = 10000.0, Xy = 5000.0, Yy = 10000.0, Gxy = 10000.0 },
                Shear_stiffness = new Stiffness_matrix_2_type() { Xz = 10000.0, Yz = 10000.0 }
            };
        }

        /// <summary>
        /// A diaphragm carries only region, name, GUID, action and change date, with no material or
        /// thickness.
        /// </summary>
        private Diaphragm_type CreateDiaphragm( List<Contour_type> contours, Modification_type action,
            Identity identity, string guid, string name )
        {
            return new Diaphragm_type()
            {
                Action = action,
                Region = new Region_type() { Contour = contours },
                Name = name,
                Hash_order_id = "0",
                Last_change = identity.LastChangedDate,
                Guid = guid
            };
        }

        /// <summary>
        /// loadBearingDirection may be null: floors pass null unless the floor is analysed as a
        /// one-way slab, and walls always pass null.
        /// </summary>
        private Cover_type CreateCover( List<Contour_type> contours, Point_type_3d loadBearingDirection,
            Modification_type action, Identity identity, string guid, string name )
        {
            return new Cover_type()
            {
                Action = action,
                Region = new Region_type() { Contour = contours },
                Load_bearing_direction = loadBearingDirection,
                Name = name,
                Hash_order_id = "0",
                Last_change = identity.LastChangedDate,
                Guid = guid
            };
        }

        /// <summary>
        /// Merges every floor result into one container; null results add nothing. Report(1) runs
        /// once per element whatever the outcome, so progress advances by the collection size.
        /// </summary>
        public GenericPlates ProcessFloors( List<AnalyticalElement<FloorType>> collection )
        {
            GenericPlates result = new GenericPlates();

            foreach ( var currentElement in collection )
            {
                GenericPlates processResult = ProcessFloor( currentElement );
                if ( processResult != null )
                {
                    result.Add( processResult );
                }
                Report( 1 );
            }

            return result;
        }

        /// <summary>
        /// Creates method matrix according to Autodesk Revit wall direction indicators.
        /// </summary>
        /// <param name="host">Host element from analytical element.</param>
        private QuadraticMatrix3 GetWallSystemMatrix( Element host )
        {
            // Builds wall axes from the location line. X is the unit direction from start to end
            // in metres, reversed for a flipped wall; Y is global Z; the third axis is X % Z. host
            // must be a Wall with a LocationCurve, because the as-casts otherwise yield null and
            // the next member access throws.
            var wall = host as Wall;
            var locWall = wall.Location as LocationCurve;

            var start = locWall.Curve.GetStart().ToPoint3D(convertToMeters: true);
            var dir = ( locWall.Curve.GetEnd().ToPoint3D(convertToMeters: true) - start ).Normalized();

            if ( wall.Flipped ) dir = -dir;

            return new QuadraticMatrix3( dir, Statics.DirectionZ, dir % Statics.DirectionZ );
        }
        /// <summary>
        /// A curved-wall piece takes its axes from its region normal: Y is global Z, Z is the
        /// normal, and X is global Z % normal, with the normal negated in that product only for a
        /// flipped wall.
        /// </summary>
        private QuadraticMatrix3 GetCurvedWallPieceSystemMatrix( Element host, SimpleRegion region )
        {
            var wall = host as Wall;
            var matZ = AxisHeading3D.Z;
            return new QuadraticMatrix3( matZ % ( wall.Flipped ? -region.Normal : region.Normal ), matZ, region.Normal );
        }

        /// <summary>
        /// Inverts last rounding of every contour in collection.
        /// </summary>
        private void FlipContour( List<Contour_type> contours )
        {
            // The contours are changed in place, so callers see the inverted rounding in the same
            // list they export.
            foreach ( var contour in contours )
            {
                contour.InvertRounding();
            }
        }

        /// <summary>
        /// Scores an edge start relative to a reference point by its projection on local X plus a
        /// tenth of its projection on local Y, so horizontal position dominates. For example, a
        /// start at 2 along X and 3 along Y scores 2.3, which beats one at 2.5 along X and 0 along
        /// Y, which scores 2.5.
        /// </summary>
        private double GetEdgeValue( Edge_type edge, Point_type_3d reference, QuadraticMatrix3 matrix )
        {
            var shiftedStart = edge.Start - reference;
            return shiftedStart.ProjectionLength( matrix.X ) + shiftedStart.ProjectionLength( matrix.Y ) / 10;
        }
        /// <summary>
        /// Detects bottom left vertex and shifts edges to begin with this vertex.
        /// </summary>
        private void ReorganizeContourToBottomLeft( Contour_type contour, QuadraticMatrix3 matrix )
        {
            // Every score is measured from the first edge's start, and MinIndex picks the lowest.
            // The edges are reordered to begin at that edge, and the list is left as it is when
            // edge 0 already scores lowest.
            var startPoint = contour.Edge[0].Start;
            int index = contour.Edge.Select( x => GetEdgeValue( x, startPoint, matrix ) ).MinIndex();
            if ( index != 0 )
            {
                contour.Edge = contour.Edge.OrderToIndex( index );
            }
        }

        /// <summary>
        /// Processes Revit wall type and returns converted wall to GenericPlates structure.
        /// </summary>
        public GenericPlates ProcessWall( AnalyticalElement<WallType> analyticalElement )
        {
            #region Element parameters

            // Walls use the same two-identity scheme as floors, one Identity on the analytical
            // model and one on the physical wall.
            var analyticalModel = analyticalElement.Model;
            var host = analyticalElement.Host;

            var hostIdentity = AnalyticalSchemas.GetEntity<Identity>( analyticalElement.Host );
            var modelIdentity = AnalyticalSchemas.GetEntity<Identity>( analyticalElement.Model );
            var schemaIdentifier = new string[] { "Wall", analyticalElement.Type.Name, analyticalModel.Id.ToString() };
            var report = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Wall",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = modelIdentity?.Guid.ToString(),
            };

            #endregion

            // Same skip rule as floors: the wall is left out only when both identities fail
            // ValidForExport.
            if ( !ValidForExport( hostIdentity ) && !ValidForExport( modelIdentity ) )
            {
                Report( LogEntry.General(
                    report,
                    CreateShowElementAction( analyticalModel ),
                    Resources.NoChanges,
                    schemaIdentifier ) );
                return null;
            }

            #region Slab contours and eccentricity

            // Wall extraction yields one flat list of contours rather than a list per region.
            List<Contour_type> contours;
            Ver_align eccentricity;

            try
            {
                contours = AnalyticalDataExtractor.GetWallContours( analyticalModel );
                eccentricity = AnalyticalDataExtractor.GetWallEccentricity( analyticalModel );
            }
            catch ( InvalidOperationException )
            {
                // For walls, any InvalidOperationException here is logged as a lack of analytical
                // model, without the host-parameter check that floors make.
                Report( LogEntry.Error(
                    report,
                    CreateShowElementAction( analyticalModel ),
                    Resources.LackOfAnalyticalModel,
                    schemaIdentifier ) );
                return null;
            }
            catch ( ArgumentException ae )
            {
                Report( LogEntry.Error(
                    report,
                    CreateShowElementAction( analyticalModel ),
                    Resources.ElementExportFailedWithError,
                    PribeDex.Interop.Common.Summarize(schemaIdentifier, ae.Message) ) );
                return null;
            }

            #endregion

            #region Material

            // The wall identifiers tested below are "Wall" and "Timber panel"; anything else is
            // exported as a cover.
            string identifier = MaterialsVM.GetWallIdentifier( analyticalModel );

            Material material = null;
            double thickness = 0;

            // As for floors, && skips the material query when the identifier needs no material,
            // leaving material null and thickness 0.
            if ( MaterialsVM.WallHaveMaterialByIdentifier( identifier ) &&
                 !analyticalElement.Type.GetStructuralMaterialAndThickness( out material, out thickness ) )
            {
                Report( LogEntry.Error(
                    report,
                    CreateShowElementAction( host ),
                    Resources.ElementStructuralMaterialNotAssigned,
                    schemaIdentifier ) );
                return null;
            }

            IEnumerable<Pair> materialPair = material == null ?
                null : materialMap.FindForeign( material.UniqueId, first: true );

            if ( MaterialsVM.WallHaveMaterialByIdentifier( identifier ) )
            {
                if ( materialPair == null || materialPair.Count() == 0 )
                {
                    Report( LogEntry.Error(
                        report,
                        CreateShowElementAction( host ),
                        Resources.ElementHasNoMappedMaterial,
                        schemaIdentifier ) );

                    return null;
                }
            }

            // Only the first mapped pair is used, and complexMaterial stays null when no material
            // was read.
            string complexMaterial = materialPair == null
                ? null : materialPair.First().Native.Id;

            #endregion

            #region Create or recognize identity

            Modification_type action = Modification_type.Modified;

            // Identifiese new wall .
            if ( modelIdentity == null || hostIdentity == null )
            {
                // Both identities are replaced when either is missing, so the wall is exported as
                // Added under two new GUIDs.
                action = Modification_type.Added;
                hostIdentity = new Identity( Guid.NewGuid(), StruXmlTime.Now, false );
                modelIdentity = new Identity( Guid.NewGuid(), StruXmlTime.Now, false );
            }
            else // Identifiese existing wall.
            {
                // The flags are cleared before Improve, which may hand back other identity
                // instances by ref.
                hostIdentity.HasChanged = false;
                modelIdentity.HasChanged = false;

                Identity.Improve( ref modelIdentity, ref hostIdentity );
            }

            #endregion

            // Create result structure
            GenericPlates result = new GenericPlates();

            #region Create new wall item using contour

            // Walls use the literal "W" for the Wall kind and TimberPanelName for timber; every
            // other identifier maps to CoverName.
            string materialFDId = GetFDId( analyticalModel,
                identifier == "Wall" ? "W" :
                identifier == "Timber panel" ? TimberPanelName : CoverName );
            // IsStraightWall decides from the extracted contours whether the wall becomes one item
            // or is split into straight pieces.
            if ( CurvedWallSplitter.IsStraightWall( contours ) )
            {
                // A second, straight-wall copy of the contours is fetched only to test rounding
                // direction against the wall's Z axis; when the test fails, the rounding of the
                // exported contours is inverted instead.
                QuadraticMatrix3 matrix = GetWallSystemMatrix( host );
                var copyContour = AnalyticalDataExtractor.GetWallContours_Straight( analyticalModel );

                // Check round correctness and sometimes invert rounding
                if ( !EdgeBasedGeometry.RoundDirectionCorrectness( matrix.Z, copyContour[0].Edge ) )
                {
                    FlipContour( contours );
                }

                // After any inversion, the first contour is reordered to begin at its
                // lowest-scoring edge in wall axes.
                ReorganizeContourToBottomLeft( contours[0], matrix );

                // Contours that do not all fit inside the largest bounding cuboid are still
                // exported as one wall, but with a warning. Clone gives the logged entry its own
                // copy of the shared report.
                if ( ContoursAreNotOneRegion( contours ) )
                {
                    report.AttributeOperation = ExtendedReportItemData.Warning;
                    Report( LogEntry.Warning(
                        report.Clone(),
                        CreateShowElementAction( host ),
                        Resources.MultipleWallRegionsAsOne,
                        schemaIdentifier ) );
                }

                if ( identifier == "Wall" )
                {
                    // Wall items use both identities: the model GUID for the part and the host
                    // GUID for the slab.
                    var wall = CreateWall( contours, matrix, action,
                        eccentricity, thickness, modelIdentity, hostIdentity, modelIdentity.Guid.ToString(),
                        hostIdentity.Guid.ToString(), complexMaterial, materialFDId );

                    // With EdgeConnectionsOnWalls set, every edge gets a generated connection.
                    // Otherwise connections come from the wall's parameters, and failures there
                    // only downgrade the report to a warning.
                    if ( exportSettings.EdgeConnectionsOnWalls )
                    {
                        GenerateEdgeConnections( wall );
                    }
                    else
                    {
                        try
                        {
                            // Only the first contour is treated as the outer outline for
                            // parameter-driven connections.
                            EdgeConnectionHandler( analyticalModel, contours[0], matrix.Z );
                        }
                        catch ( InvalidOperationException )
                        {
                            report.AttributeOperation = ExtendedReportItemData.Warning;
                            Report( LogEntry.Warning(
                                report.Clone(),
                                CreateShowElementAction( host ),
                                Resources.WallEdgeConnectionExportProblem,
                                schemaIdentifier ) );
                        }
                        catch ( ArgumentOutOfRangeException )
                        {
                            report.AttributeOperation = ExtendedReportItemData.Warning;
                            Report( LogEntry.Warning(
                                report.Clone(),
                                CreateShowElementAction( host ),
                                Resources.WallEdgeConnectionExportProblem,
                                schemaIdentifier ) );
                        }
                    }
                    result.Add( wall );
                }
                else if ( identifier == "Timber panel" )
                {
                    // Timber walls use global Z as the panel direction rather than a floor span.
                    var timberPanel = CreateTimberPanel( Point_type_3d.UnitZ, contours, action,
                        eccentricity, thickness, hostIdentity, hostIdentity.Guid.ToString(), materialFDId );

                    result.Add( timberPanel );
                }
                else
                {
                    // A wall exported as a cover never gets a load-bearing direction.
                    var cover = CreateCover( contours, null, action,
                        hostIdentity, hostIdentity.Guid.ToString(), materialFDId );

                    result.Add( cover );
                }
            }
            #endregion
            else
            {
                #region Curved wall

                // Any exception while splitting or building curved pieces is caught as a whole and
                // logged as an error; pieces added before the failure stay in the result.
                try
                {
                    var curvedWallSplitter = new CurvedWallSplitter( contours, analyticalElement );
                    List<SimpleRegion> regions = curvedWallSplitter.Splitter();
                    var wall = host as Wall;

                    // GUID lists sized by the region count let each straight piece reuse its GUIDs
                    // on later exports.
                    var guids = SetItemGuids( ref modelIdentity, regions.Count );
                    var panelNames = SetItemGuids( ref hostIdentity, regions.Count );

                    var locWall = wall.Location as LocationCurve;
                    // The start and end of the location curve, in metres, are later used to find
                    // which side edges of an end piece touch the wall ends.
                    var start = locWall.Curve.GetStart().ToPoint3D(convertToMeters: true);
                    var end = locWall.Curve.GetEnd().ToPoint3D(convertToMeters: true);

                    for ( int i = 0; i < regions.Count; i++ )
                    {
                        // Each piece gets its own axes from its region normal.
                        QuadraticMatrix3 matrix = GetCurvedWallPieceSystemMatrix( host, regions[i] );

                        if ( wall.Flipped ) FlipContour( contours );
                        ReorganizeContourToBottomLeft( contours[0], matrix );

                        if ( identifier == "Wall" )
                        {
                            // Each piece is a separate wall item named by its own pair of GUIDs
                            // from the stored lists.
                            var wallPiece = CreateWall( regions[i].Contours, matrix, action,
                                eccentricity, thickness, modelIdentity, hostIdentity,
                                    guids[i], panelNames[i], complexMaterial, materialFDId );

                            if ( exportSettings.EdgeConnectionsOnWalls )
                            {
                                GenerateEdgeConnections( wallPiece );
                            }
                            else
                            {
                                // Only the first and last pieces are OnEnd, so only they may get
                                // left or right connections; inner pieces get top and bottom only.
                                var position = i == 0 || i == regions.Count - 1
                                    ? CurvedPiecePosition.OnEnd : CurvedPiecePosition.Between;
                                try
                                {
                                    EdgeConnectionHandler( analyticalModel, regions[i].Contours[0], matrix.Z, position, start, end );
                                }
                                catch ( ArgumentOutOfRangeException )
                                {
                                    report.AttributeOperation = ExtendedReportItemData.Warning;
                                    Report( LogEntry.Warning(
                                        report.Clone(),
                                        CreateShowElementAction( host ),
                                        Resources.WallEdgeConnectionExportProblem,
                                        schemaIdentifier ) );
                                }
                                catch ( InvalidOperationException )
                                {
                                    report.AttributeOperation = ExtendedReportItemData.Warning;
                                    Report( LogEntry.Warning(
                                        report.Clone(),
                                        CreateShowElementAction( host ),
                                        Resources.WallEdgeConnectionExportProblem,
                                        schemaIdentifier ) );
                                }
                            }

                            result.Add( wallPiece );
                        }
                        else if ( identifier == "Timber panel" )
                        {
                            var timberPanel = CreateTimberPanel( Point_type_3d.UnitZ, regions[i].Contours, action,
                                eccentricity, thickness, hostIdentity, panelNames[i], materialFDId );

                            result.Add( timberPanel );
                        }
                        else
                        {
                            var cover = CreateCover( regions[i].Contours, null, action,
                                hostIdentity, panelNames[i], materialFDId );

                            result.Add( cover );
                        }

                    }
                }
                catch ( Exception )
                {
                    // The fixed text is appended to the identifier array so that it appears with
                    // the error message.
                    schemaIdentifier = TemplateCompilation.ConcatArrays( schemaIdentifier,
                        new string[] { "Cannot split curved wall to straight elements." } );
                    Report( LogEntry.Error(
                        report,
                        CreateShowElementAction( analyticalElement.Model ),
                        Resources.ElementExportFailedWithError,
                        schemaIdentifier ) );
                }
                #endregion
            }

            // Identities, including any GUID list added by SetItemGuids, are written back here
            // after every wall path, curved failures included.
            AnalyticalSchemas.SetEntity<Identity>( analyticalModel, modelIdentity );
            AnalyticalSchemas.SetEntity<Identity>( host, hostIdentity );

            #region Set report to success

            // The success message is chosen by item count: exactly one item gives the plain
            // message, and any other count gives the curved-wall message extended with that count.
            report.AttributeOperation = ExtendedReportItemData.Exported;
            if ( result.Count == 1 )
            {
                Report( LogEntry.Success(
                    report,
                    CreateShowElementAction( host ),
                    Resources.ElementSuccessfullyExported,
                    schemaIdentifier ) );
            }
            else
            {
                Report( LogEntry.Success(
                    report,
                    CreateShowElementAction( host ),
                    Resources.CurvedWallSuccesfullyExported,
                    schemaIdentifier.GetExtended( result.Count.ToString() ) ) );
            }
            #endregion
            return result;
        }

        /// <summary>
        /// Like CreateFloor, but the slab type is Wall and the local axes come from the matrix. The
        /// centre from contours.Center(matrix) serves as both the local origin and the location of
        /// the single thickness value.
        /// </summary>
        private Slab_type CreateWall( List<Contour_type> contours, QuadraticMatrix3 matrix, Modification_type action,
            Ver_align eccentricity, double thickness, Identity modelIdentity, Identity hostIdentity, string modelGuid,
                string hostGuid, string complexMaterial, string name )
        {
            Point_type_3d center = contours.Center( matrix );

            var p1 = new Slab_part_type( true ) // Create new plate part
            {
                Action = action,
                Contour = contours,
                Alignment = eccentricity,
                Name = name,
                Hash_order_id = "0",
                Ortho_ratio = 1.0,
                Local_x = matrix.X,
                Local_y = matrix.Y,
                Local_pos = center,
                Last_change = modelIdentity.LastChangedDate,
                Align_offset = 0.0,
                Ortho_alfa = 0.0,
                Complex_material = complexMaterial,
                Guid = modelGuid
            };

            p1.Thickness.Add( new Location_value( center.X, center.Y, center.Z, thickness ) );

            return new Slab_type( true ) // Create new wall item
            {
                Slab_part = new List<Slab_part_type>() { p1 },
                Last_change = hostIdentity.LastChangedDate,
                Action = action,
                Type = Slabtype.Wall,
                Guid = hostGuid
            };
        }

        /// <summary>
        /// Returns GUIDs for split items, kept in identity.AdditionalData under
        /// CurvedWallShardGuids as one space-separated string; a missing key counts as an empty
        /// list. The list is grown to numberOfItems * 2 and rewritten only when it is too short,
        /// and a longer stored list is returned unchanged. For example, 3 items with 4 stored GUIDs
        /// gives count = 6 - 4 = 2 new GUIDs appended. identity must not be null.
        /// </summary>
        public static List<string> SetItemGuids( ref Identity identity, int numberOfItems, bool firstOriginal = false )
        {
            string guidsString;

            try
            {
                guidsString = identity.AdditionalData[AdditionalDataKeys.CurvedWallShardGuids];
            }
            catch ( KeyNotFoundException )
            {
                guidsString = "";
            }

            List<string> guids;
            // An empty string gives an empty list, whereas Split would turn it into one empty
            // entry.
            if ( guidsString.Length > 0 )
            {
                guids = guidsString.Split( new char[] { ' ' } ).ToList();
            }
            else
            {
                guids = new List<string>();
            }

            int count = numberOfItems * 2 - guids.Count;
            if ( count > 0 )
            {
                for ( int i = 0; i < count; i++ )
                {
                    // With firstOriginal set, an empty list starts with the identity's own GUID,
                    // so the first item keeps the element's GUID.
                    if ( firstOriginal && guids.Count == 0 )
                    {
                        guids.Add( identity.Guid.ToString() );
                    }
                    else
                    {
                        guids.Add( Guid.NewGuid().ToString() );
                    }
                }
                // The string is rebuilt from the whole list with the old entries first, so
                // existing GUIDs keep their positions and their pieces.
                guidsString = guids[0].ToString();
                for ( int i = 1; i < guids.Count; i++ )
                {
                    guidsString += " " + guids[i].ToString();
                }
                // Remove runs first so that the Add does not meet an existing key.
                identity.AdditionalData.Remove( AdditionalDataKeys.CurvedWallShardGuids );
                identity.AdditionalData.Add( AdditionalDataKeys.CurvedWallShardGuids, guidsString );
            }
            return guids;
        }
        /// <summary>
        /// Walls are batched the same way as floors: null results are dropped and progress is
        /// reported once per wall.
        /// </summary>
        public GenericPlates ProcessWalls( List<AnalyticalElement<WallType>> collection )
        {
            GenericPlates result = new GenericPlates();

            foreach ( var currentElement in collection )
            {
                GenericPlates processResult = ProcessWall( currentElement );
                if ( processResult != null )
                {
                    result.Add( processResult );
                }
                Report( 1 );
            }

            return result;
        }

        /// <summary>
        /// Builds a bounding cuboid from each contour's edge end points and returns true as soon as
        /// one lies outside the largest-volume cuboid. A single contour always gives false. For
        /// example, an outline with an opening inside gives false, while two contours side by side
        /// give true.
        /// </summary>
        private bool ContoursAreNotOneRegion( List<Contour_type> contours )
        {
            if ( contours.Count > 1 )
            {
                var boundings = contours.Select( x => x.Edge.SelectMany( y => new List<Point_type_3d>() { y.Start, y.End } ).ToList() ).Select( x => new BoundingCuboid( x ) );
                var outerCuboid = boundings.MaxBy( x => x.Volume );
                foreach ( var contour in boundings )
                {
                    if ( !outerCuboid.Contains( contour ) ) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives every edge of every contour in each slab part a new connection, replacing any
        /// existing one. All movements and the x and y rotations use stiffBaseValue, while Rot_z
        /// takes its own fixed value.
        /// </summary>
        private void GenerateEdgeConnections( Slab_type wall )
        {
            foreach ( var item in wall.Slab_part )
            {
                // The counter resets for each part and runs across all its contours, so names go
                // CE.1, CE.2 and onward within one part.
                int counter = 0;
                foreach ( var contour in item.Contour )
                {
                    foreach ( var edge in contour.Edge )
                    {
                        double value = stiffBaseValue;
                        var stiffness = new Stiffness_with_friction()
                        {
                            Detach = Detach_type.Empty,
                            Mov_x = new Stiff_base_type( value ),
                            Mov_y = new Stiff_base_type( value ),
                            Mov_z = new Stiff_base_type( value ),
                            Rot_x = new Stiff_base_type( value ),
                            Rot_y = new Stiff_base_type( value ),
                            Rot_z = new Stiff_base_type( 100000.0 ),
                        };
                        // A new GUID, the current UTC time and Added are set every time, so
                        // generated connections count as new on each export.
                        edge.Edge_connection = new Ec_type()
                        {
                            Guid = Guid.NewGuid().ToString(),
                            Last_change = DateTime.UtcNow,
                            Action = Modification_type.Added,
                            Name = "CE." + ( ++counter ).ToString(),
                            Moving_local = true,
                            Joined_start_point = true,
                            Joined_end_point = true
                        };
                        edge.Edge_connection.Set( ItemsChoiceType.Stiffness_with_friction, stiffness );
                    }
                }
            }
        }

        /// <summary>
        /// Applies parameter-driven connections to the straight edges of one outer contour. Top and
        /// bottom edges are those whose two points lie in the bounding cuboid pressed to its max or
        /// min Z. Left and right edges are found the same way at the min and max of the longer
        /// horizontal extent.
        /// </summary>
        private void EdgeConnectionHandler( AnalyticalModel wall, Contour_type outerContour, Point_type_3d normal,
            CurvedPiecePosition position = CurvedPiecePosition.NotCurvedPiece, Point_type_3d start = null, Point_type_3d end = null )
        {
            var topParameter = ( wall as Element ).LookupParameter( WallEdgeConnectionsVM.TopName );
            var bottomParameter = ( wall as Element ).LookupParameter( WallEdgeConnectionsVM.BottomName );
            var leftParameter = ( wall as Element ).LookupParameter( WallEdgeConnectionsVM.LeftName );
            var rightParameter = ( wall as Element ).LookupParameter( WallEdgeConnectionsVM.RightName );
            // When none of the four connection parameters exists on the element, nothing is
            // applied.
            if ( topParameter == null && bottomParameter == null && leftParameter == null && rightParameter == null ) return;

            var topIdParameter = ( wall as Element ).LookupParameter( WallEdgeConnectionsVM.TopIdName );
            var bottomIdParameter = ( wall as Element ).LookupParameter( WallEdgeConnectionsVM.BottomIdName );
            var leftIdParameter = ( wall as Element ).LookupParameter( WallEdgeConnectionsVM.LeftIdName );
            var rightIdParameter = ( wall as Element ).LookupParameter( WallEdgeConnectionsVM.RightIdName );

            var bounding = new BoundingCuboid( outerContour.Edge.Select( x => x.Start ).ToList() );
            // Only Line edges are candidates, so arc edges of the outline never get connections
            // here.
            var outerEdges = outerContour.Edge.Where( x => x.Type == Edgetype.Line ).ToList();

            var topCuboid = new BoundingCuboid( bounding );
            var bottomCuboid = new BoundingCuboid( bounding );
            topCuboid.SetZ( bounding.Max.Z );
            bottomCuboid.SetZ( bounding.Min.Z );
            var topEdges = outerEdges.Where( x => topCuboid.Contains( x.Point[0] ) && topCuboid.Contains( x.Point[1] ) ).ToList();
            var bottomEdges = outerEdges.Where( x => bottomCuboid.Contains( x.Point[0] ) && bottomCuboid.Contains( x.Point[1] ) ).ToList();

            // The connection library is read from the document once per instance and then reused
            // for later walls.
            if ( edgeConnections == null )
                edgeConnections = WallEdgeConnectionsVM.GetEdgeConnections( document );

            ApplyEdgeConnection( topParameter, topIdParameter, topEdges );
            ApplyEdgeConnection( bottomParameter, bottomIdParameter, bottomEdges );

            // Inner pieces of a curved wall stop after top and bottom.
            if ( position == CurvedPiecePosition.Between ) return;

            var leftCuboid = new BoundingCuboid( bounding );
            var rightCuboid = new BoundingCuboid( bounding );
            // X is used when the box is longer in X than in Y, otherwise Y; a wall running
            // diagonally is measured on whichever extent is larger.
            if ( bounding.SizeX > bounding.SizeY )
            {
                leftCuboid.SetX( bounding.Min.X );
                rightCuboid.SetX( bounding.Max.X );
            }
            else
            {
                leftCuboid.SetY( bounding.Min.Y );
                rightCuboid.SetY( bounding.Max.Y );
            }
            var leftEdges = outerEdges.Where( x => leftCuboid.Contains( x.Point[0] ) && leftCuboid.Contains( x.Point[1] ) ).ToList();
            var rightEdges = outerEdges.Where( x => rightCuboid.Contains( x.Point[0] ) && rightCuboid.Contains( x.Point[1] ) ).ToList();

            // Left and right are ordered by the sign of the Z part of normal % (right start - left
            // start) with Z zeroed, and a negative sign swaps them. Both lists must be non-empty,
            // or indexing [0] throws ArgumentOutOfRangeException, which the wall export turns into
            // a warning.
            var leftRightCompair = rightEdges[0].Point[0] - leftEdges[0].Point[0];
            leftRightCompair.Z = 0;

            if ( ( normal % leftRightCompair ).Z < 0 )
            {
                var swapHelper = leftEdges;
                leftEdges = rightEdges;
                rightEdges = swapHelper;
            }

            // A straight wall applies both sides unconditionally.
            if ( position == CurvedPiecePosition.NotCurvedPiece )
            {
                ApplyEdgeConnection( leftParameter, leftIdParameter, leftEdges );
                ApplyEdgeConnection( rightParameter, rightIdParameter, rightEdges );
            }
            else
            {
                // On end pieces of a curved wall, a side gets its connection only when its first
                // edge's first point matches the wall start or end in XY, so the side on the cut
                // between pieces is skipped.
                if ( leftEdges.Count() > 0 )
                {
                    if ( leftEdges[0].Point[0].EqualByDistanceXY( start ) ||
                        leftEdges[0].Point[0].EqualByDistanceXY( end ) )
                    {
                        ApplyEdgeConnection( leftParameter, leftIdParameter, leftEdges );
                    }
                }
                if ( rightEdges.Count() > 0 )
                {
                    if ( rightEdges[0].Point[0].EqualByDistanceXY( start ) ||
                        rightEdges[0].Point[0].EqualByDistanceXY( end ) )
                    {
                        ApplyEdgeConnection( rightParameter, rightIdParameter, rightEdges );
                    }
                }
            }
        }

        /// <summary>
        /// Cache of the edge-connection library: null until EdgeConnectionHandler first fills it,
        /// then shared by later walls. ApplyEdgeConnection reads it but does not load it.
        /// </summary>
        List<Rigidity_datalib_type3> edgeConnections;

        /// <summary>
        /// Puts a copy of the named library connection on each given edge. A missing parameter, a
        /// null value or "Rigid" leaves the edges unchanged. First throws InvalidOperationException
        /// when no library entry has that name, and the wall export turns this into a warning.
        /// </summary>
        public void ApplyEdgeConnection( Parameter edgeConnection, Parameter edgeConnectionId, List<Edge_type> edges )
        {
            if ( edgeConnection == null ) return;

            string edgeConnectionString = edgeConnection.AsString();

            if ( edgeConnectionString == null || edgeConnectionString == "Rigid" ) return;

            // The ID name falls back to "CE" when the ID parameter is missing, null or empty.
            string edgeConnectionIDString = edgeConnectionId == null ? "CE" : edgeConnectionId.AsString();

            if ( edgeConnectionIDString == null || edgeConnectionIDString == "" ) edgeConnectionIDString = "CE";

            Rigidity_datalib_type3 edgeConnectionReference =
                edgeConnections.First( x => x.Name == edgeConnectionString );

            foreach ( var item in edges )
            {
                // Each edge gets its own Ec_type built from the shared library reference, with
                // both end points joined and the ID name applied.
                item.Edge_connection = new Ec_type( edgeConnectionReference )
                {
                    Joined_start_point = true,
                    Joined_end_point = true
                };
                item.Edge_connection.Name = edgeConnectionIDString;
            }
        }

        /// <summary>
        /// Rotates global X about global Z by the floor's SpanDirectionAngle. host must be a Floor,
        /// or the cast yields null and the property access throws.
        /// </summary>
        private Point_type_3d FloorSpanDirection( Element host )
        {
            return Point_type_3d.UnitX.Rotated( Point_type_3d.UnitZ, ( host as Floor ).SpanDirectionAngle );
        }

        /// <summary>
        /// One fixed GUID links the Panel_type reference in CreateTimberPanel to the library entry
        /// returned by GetTimberPanelType.
        /// </summary>
        private static string GetTimberPanelTypeGUID()
        {
            return "4495f0ee-ded1-4f81-92b4-a53b197c21cd";
        }

        /// <summary>
        /// Library entry for the single timber panel type that every timber panel refers to; all of
        /// its values are fixed and none are read from the model.
        /// </summary>
        public static Timberpanel_lib_type GetTimberPanelType()
        {
            return new Timberpanel_lib_type()
            {
                Name = "L(T)60-3S",
                Guid = GetTimberPanelTypeGUID(),
                Timber_panel_data = new Tp_datatype()
                {
                    Description = "Cross laminated board",
                    Thickness = 0.06,
                    Stiffness = new Tp_datatypeStiffness()
                    {
                        Em_k0 = 7126.0,
                        Em_k90 = 274.0,
                        Et_k0 = 4933.0,
                        Et_k90 = 2467.0,
                        Ec_k0 = 4933.0,
                        Ec_k90 = 2467.0,
                        Gr_k0 = 117.0,
                        Gr_k90 = 96.0,
                        Gv_k = 690.0,
                        Rho = 400.0
                    },
                    Strength = new Tp_datatypeStrength()
                    {
                        Fm_k0 = 23.1,
                        Fm_k90 = 0.9,
                        Ft_k0 = 9.3,
                        Ft_k90 = 4.7,
                        Fc_k0 = 14.0,
                        Fc_k90 = 7.0,
                        Fr_k0 = 1.1,
                        Fr_k90 = 1.1,
                        Fv_k = 1.3
                    },
                    Service_class_0_factors = new Service_class_factors()
                    {
                        Kdef = 0.6,
                        Kmod_permanent = 0.6,
                        Kmod_long_term = 0.7,
                        Kmod_medium_term = 0.8,
                        Kmod_short_term = 0.9,
                        Kmod_instantaneous = 1.1
                    },
                    Service_class_1_factors = new Service_class_factors()
                    {
                        Kdef = 0.8,
                        Kmod_permanent = 0.6,
                        Kmod_long_term = 0.7,
                        Kmod_medium_term = 0.8,
                        Kmod_short_term = 0.9,
                        Kmod_instantaneous = 1.1
                    },
                    Service_class_2_factors = new Service_class_factors()
                    {
                        Kdef = 2.0,
                        Kmod_permanent = 0.5,
                        Kmod_long_term = 0.55,
                        Kmod_medium_term = 0.65,
                        Kmod_short_term = 0.7,
                        Kmod_instantaneous = 0.9
                    }
                }
            };
        }

        /// <summary>
        /// Holds mixed export items in one list per kind. Count sums all five lists, and Add
        /// appends another container's lists kind by kind.
        /// </summary>
        public class GenericPlates
        {
            public List<Slab_type> PlanePlates = new List<Slab_type>();
            public List<Panel_type> ProfiledPlates = new List<Panel_type>();
            public List<Virtual_shell_type> VirtualPlates = new List<Virtual_shell_type>();
            public List<Diaphragm_type> Diaphragms = new List<Diaphragm_type>();
            public List<Cover_type> Covers = new List<Cover_type>();


            /// <summary>
            /// The item references are appended and not cloned, so both containers share the same
            /// item objects.
            /// </summary>
            public void Add( GenericPlates other )
            {
                PlanePlates.AddRange( other.PlanePlates );
                ProfiledPlates.AddRange( other.ProfiledPlates );
                VirtualPlates.AddRange( other.VirtualPlates );
                Diaphragms.AddRange( other.Diaphragms );
                Covers.AddRange( other.Covers );
            }

            public int Count => PlanePlates.Count + ProfiledPlates.Count + VirtualPlates.Count + Diaphragms.Count + Covers.Count;

            // Удобные неявные преобразования
            #region Implicit operators

            public static implicit operator GenericPlates( List<Slab_type> plates )
            {
                // Implicit conversions let the builders return a single item or a typed list as a
                // GenericPlates. The list conversion keeps the given list instance, so later
                // changes to that list show in the container.
                return new GenericPlates() { PlanePlates = plates };
            }
            public static implicit operator GenericPlates( List<Panel_type> plates )
            {
                return new GenericPlates() { ProfiledPlates = plates };
            }
            public static implicit operator GenericPlates( List<Virtual_shell_type> plates )
            {
                return new GenericPlates() { VirtualPlates = plates };
            }
            public static implicit operator GenericPlates( List<Diaphragm_type> plates )
            {
                return new GenericPlates() { Diaphragms = plates };
            }
            public static implicit operator GenericPlates( List<Cover_type> plates )
            {
                return new GenericPlates() { Covers = plates };
            }

            public static implicit operator GenericPlates( Slab_type plate )
            {
                // Single-item conversions wrap the item in a new one-element list and go through
                // the list conversion.
                return ( GenericPlates ) new List<Slab_type>() { plate };
            }
            public static implicit operator GenericPlates( Panel_type plate )
            {
                return ( GenericPlates ) new List<Panel_type>() { plate };
            }
            public static implicit operator GenericPlates( Virtual_shell_type plate )
            {
                return ( GenericPlates ) new List<Virtual_shell_type>() { plate };
            }
            public static implicit operator GenericPlates( Diaphragm_type plate )
            {
                return ( GenericPlates ) new List<Diaphragm_type>() { plate };
            }
            public static implicit operator GenericPlates( Cover_type plate )
            {
                return ( GenericPlates ) new List<Cover_type>() { plate };
            }

            #endregion
        }

        // Constants with item type names
        private const string SlabName = "P";
        /// <summary>
        /// Short type-name codes passed to GetFDId; ProcessFloor and ProcessWall choose one of them
        /// from the element's identifier.
        /// </summary>
        private const string VirtualShellName = "FS";
        private const string CoverName = "CO";
        private const string DiaphragmName = "D";
        private const string WallName = "W";
        private const string ProfiledPanelName = "PP";
        private const string TimberPanelName = "TP";

        /// <summary>
        /// Tells EdgeConnectionHandler which sides to apply. NotCurvedPiece applies all four,
        /// Between applies only top and bottom, and OnEnd applies top and bottom plus any side
        /// touching a wall end.
        /// </summary>
        private enum CurvedPiecePosition
        {
            OnEnd,
            Between,
            NotCurvedPiece
        }

        /// <summary>
        /// Shared stiffness value for panel joints, timber rigidity and generated wall edge
        /// connections.
        /// </summary>
        private const double stiffBaseValue = 10_000_000;
    }
}
