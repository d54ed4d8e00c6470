/*
 * Exports an analytical link as a connected-points record. The link's endpoints and the global X
 * and Y axes are mapped through the export transform, and stiffness values come from the fixity
 * states of the link's type. The element's identity is read, its GUID is deduplicated through the
 * deduplicator held by settings, and the identity is written back only after the record is built.
 * Any exception while building becomes an error result instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Export.Interfaces;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal class PointConnectionExporter(ViewModel settings, ITransformationService transformationService)
    : BaseExporter<Connected_points_type>(settings)
{
    private readonly ITransformationService transformationService = transformationService;

    protected override ExportResult Transform(Element revitElement)
    {
        var analyticalLink = revitElement.As<AnalyticalLink>();
        // Elements that are not links are rejected before any identity is read or any GUID is
        // registered.
        if (analyticalLink is null) return TypeError();

        var identity = AnalyticalSchemas.GetIdentityDataSafe(revitElement);
        // Deduplication runs before the try block, so the GUID stays registered even if the export
        // fails later.
        settings.GuidDeduplicator.Deduplicate(identity);
        try
        {
            // Start and end become the two connected points, in that order, both in export
            // coordinates.
            List<Point_type_3d> point =
            [
                transformationService.Transform.OfPoint(analyticalLink.Start).ToPoint3D(true),
                transformationService.Transform.OfPoint(analyticalLink.End).ToPoint3D(true)
            ];

            // OfVector ignores translation, so the local axes are the global axes rotated by the
            // export transform, not axes taken from the link itself.
            var localX = transformationService.Transform.OfVector(XYZ.BasisX).ToPoint3D(false);
            var localY = transformationService.Transform.OfVector(XYZ.BasisY).ToPoint3D(false);

            var rigidity = GetRigidity(analyticalLink);
            if (rigidity is null)
                return Error(revitElement, identity, "Failed to get rigidity data.");

            var fdId = GetFDId(analyticalLink, "CP");

            var connection = new Connected_points_type
            {
                Guid = identity.Guid.ToString(),
                Last_change = identity.LastChangedDate,
                Action = Modification_type.Added,
                Name = fdId,

                Point = point,

                Local_x = localX,
                Local_y = localY,

                Rigidity = rigidity
            };
            // The identity is stored back on the element only on this success path, so a failed
            // export leaves the element's stored identity data unchanged.
            AnalyticalSchemas.SetUpdatedIdentityData(revitElement, identity);
            return new ExportResult(connection, Success(analyticalLink, identity));
        }
        catch (Exception exception)
        {
            return Error(revitElement, identity, exception.Message);
        }
    }

    /// <summary>
    /// Returns null when the link's type element cannot be found. Otherwise each axis gets the
    /// rigid constant when fixed and 0.0 when not, with the same value for the negative and
    /// positive directions. For example, a type fixed only in TranslationZ gives Z_neg = Z_pos =
    /// Statics.MotionRigid and every other entry 0.0.
    /// </summary>
    private Rigidity_data_type2? GetRigidity(AnalyticalLink analyticalLink)
    {
        var analyticalLinkType =
            analyticalLink.Document.GetElement<AnalyticalLinkType>(analyticalLink.GetTypeId());
        if (analyticalLinkType is null) return null;

        var txM = analyticalLinkType.TranslationX == AnalyticalFixityState.Fixed
                      ? Statics.MotionRigid
                      : 0.0;
        var tyM = analyticalLinkType.TranslationY == AnalyticalFixityState.Fixed
                      ? Statics.MotionRigid
                      : 0.0;
        var tzM = analyticalLinkType.TranslationZ == AnalyticalFixityState.Fixed
                      ? Statics.MotionRigid
                      : 0.0;

        var rxR = analyticalLinkType.RotationX == AnalyticalFixityState.Fixed
                      ? Statics.RotationRigid
                      : 0.0;
        var ryR = analyticalLinkType.RotationY == AnalyticalFixityState.Fixed
                      ? Statics.RotationRigid
                      : 0.0;
        var rzR = analyticalLinkType.RotationZ == AnalyticalFixityState.Fixed
                      ? Statics.RotationRigid
                      : 0.0;

        var rigidity = new Rigidity_data_type2
        {
            Motions = new Stiffness_type
            {
                X_neg = txM,
                X_pos = txM,

                Y_neg = tyM,
                Y_pos = tyM,

                Z_neg = tzM,
                Z_pos = tzM
            },
            Rotations = new Stiffness_type
            {
                X_neg = rxR,
                X_pos = rxR,

                Y_neg = ryR,
                Y_pos = ryR,

                Z_neg = rzR,
                Z_pos = rzR
            }
        };
        return rigidity;
    }
}
