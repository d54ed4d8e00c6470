/*
 * Turns StruXML connected-point records into Revit analytical links between two existing hubs.
 * Execute runs Transform on each record and merges the per-record results into one ImportResult.
 * Transform finds the hub at each of the first two points and gets a link type matching the
 * record's rigidity from FindOrCreateLinkType, which reuses an existing type or duplicates the
 * document's first link type. Every failure becomes a logged error and no exception is thrown,
 * except a malformed Guid, which is parsed outside the try block.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal class AnalyticalLinkImporter : BaseImporter<AnalyticalLink>
{
    public AnalyticalLinkImporter(ViewModel settings) : base(settings)
    {
    }

    /// <summary>
    /// Select is lazy, so Transform runs while the ImportResult constructor enumerates the
    /// sequence; each record's elements and log entries are appended in input order.
    /// </summary>
    public override ImportResult Execute(List<ICommonProperties> struXmlElements)
    {
        return new ImportResult(struXmlElements.Select(x => Transform(x)));
    }

    private ImportResult Transform(ICommonProperties struXmlElement)
    {
        var connectedPoints = struXmlElement.As<Connected_points_type>();
        if (connectedPoints == null)
        {
            // Records of any other type are rejected with a generic type error that carries no
            // Guid, because the identity is not yet known.
            return TypeError();
        }

        // Built before the try block so that every error entry below can carry this record's Guid.
        var connectionIdentity = new Identity(new Guid(connectedPoints.Guid), connectedPoints.Last_change, false);

        try
        {
            if (connectedPoints.Point.Count < 2)
            {
                return Error("Analytical Link", connectionIdentity,
                    "Point connection has not enough points.");
            }

            // Only the first two points are used; any further points are ignored.
            var startPoint = connectedPoints.Point[0].ToXYZ(true);
            var endPoint = connectedPoints.Point[1].ToXYZ(true);

            // Any existing link type will do here: it serves only as the template that
            // FindOrCreateLinkType duplicates when no type with matching fixities exists.
            var linkTypeProto = document.GetElements<AnalyticalLinkType>().FirstOrDefault();
            if (linkTypeProto == null)
            {
                return Error("Analytical Link", connectionIdentity,
                    "No analytical link type found in the document.");
            }

            // Materialised once because the hub list is searched twice, once for each endpoint.
            var hubs = document.GetElements<Hub>().ToList();
            var importResults = new List<ImportResult>();

            // A hub qualifies when its origin lies within the XYZ tolerance of the point and Revit
            // accepts it as a link endpoint; the first such hub wins if several coincide.
            var startHub = hubs
                .Where(h => h.HasOrigin() && h.GetOrigin().IsAlmostEqualTo(startPoint))
                .FirstOrDefault(h => AnalyticalLink.IsValidHub(document, h.Id));

            var endHub = hubs
                .Where(h => h.HasOrigin() && h.GetOrigin().IsAlmostEqualTo(endPoint))
                .FirstOrDefault(h => AnalyticalLink.IsValidHub(document, h.Id));

            if (endHub == null || startHub == null)
            {
                return Error("Analytical Link", connectionIdentity,
                    "Cannot find hub for endpoints.");
            }

            // Resolved only after both hubs are found, so a record with missing hubs never creates
            // a new link type.
            var linkType = FindOrCreateLinkType(linkTypeProto, connectedPoints.Rigidity);

            var analyticalLink = AnalyticalLink.Create(
                document,
                linkType.Id,
                startHub.Id,
                endHub.Id
            );

            if (analyticalLink != null)
            {
                // Stores the StruXML Guid and change stamp on the new link.
                analyticalLink.SetEntity(connectionIdentity);

                if (settings.ImportStruXmlProperties)
                {
                    AttachParameters(analyticalLink, GetStruXmlParameters(struXmlElement));
                }

                importResults.Add(new ImportResult(analyticalLink));
            }
            else
            {
                return Error("Analytical Link", connectionIdentity,
                    $"Failed to create analytical link between hubs at {startPoint} and {endPoint}.");
            }

            // Holds at most one link, because every failure path above returns early.
            return new ImportResult(importResults);
        }
        catch (Exception ex)
        {
            // Exceptions thrown by Revit during hub lookup, type duplication or link creation end
            // up here as an error entry for this record.
            return Error("Analytical Link", connectionIdentity, ex.Message);
        }
    }

    /// <summary>
    /// NullByDistance true maps to Fixed and false to Released on each of the six degrees of
    /// freedom. A type matching on all six is reused. Otherwise the prototype is duplicated under a
    /// name built from the rigidity and its six states are set, so repeated rigidities share one
    /// type.
    /// </summary>
    private AnalyticalLinkType FindOrCreateLinkType(AnalyticalLinkType linkTypeProto, Rigidity_data_type2 rigidity)
    {
        var existingLinkType = document
            .GetElements<AnalyticalLinkType>()
            .FirstOrNull(alt =>
                alt.TranslationX == (rigidity.Motions.X_pos.NullByDistance() ? AnalyticalFixityState.Fixed : AnalyticalFixityState.Released) &&
                alt.TranslationY == (rigidity.Motions.Y_pos.NullByDistance() ? AnalyticalFixityState.Fixed : AnalyticalFixityState.Released) &&
                alt.TranslationZ == (rigidity.Motions.Z_pos.NullByDistance() ? AnalyticalFixityState.Fixed : AnalyticalFixityState.Released) &&
                alt.RotationX == (rigidity.Rotations.X_pos.NullByDistance() ? AnalyticalFixityState.Fixed : AnalyticalFixityState.Released) &&
                alt.RotationY == (rigidity.Rotations.Y_pos.NullByDistance() ? AnalyticalFixityState.Fixed : AnalyticalFixityState.Released) &&
                alt.RotationZ == (rigidity.Rotations.Z_pos.NullByDistance() ? AnalyticalFixityState.Fixed : AnalyticalFixityState.Released)
            );

        if (existingLinkType != null)
        {
            return existingLinkType;
        }

        var linkType = linkTypeProto.Duplicate(GetLinkTypeName(rigidity)) as AnalyticalLinkType;

        linkType!.TranslationX = rigidity.Motions.X_pos.NullByDistance()
            ? AnalyticalFixityState.Fixed
            : AnalyticalFixityState.Released;
        linkType.TranslationY = rigidity.Motions.Y_pos.NullByDistance()
            ? AnalyticalFixityState.Fixed
            : AnalyticalFixityState.Released;
        linkType.TranslationZ = rigidity.Motions.Z_pos.NullByDistance()
            ? AnalyticalFixityState.Fixed
            : AnalyticalFixityState.Released;
        linkType.RotationX = rigidity.Rotations.X_pos.NullByDistance()
            ? AnalyticalFixityState.Fixed
            : AnalyticalFixityState.Released;
        linkType.RotationY = rigidity.Rotations.Y_pos.NullByDistance()
            ? AnalyticalFixityState.Fixed
            : AnalyticalFixityState.Released;
        linkType.RotationZ = rigidity.Rotations.Z_pos.NullByDistance()
            ? AnalyticalFixityState.Fixed
            : AnalyticalFixityState.Released;

        return linkType;
    }

    /// <summary>
    /// Writes one letter per degree of freedom, motions X, Y, Z first and then rotations X, Y, Z;
    /// for example, when every value is NullByDistance the name is "Analytical Link Type (R, R, R)
    /// (R, R, R)".
    /// </summary>
    private static string GetLinkTypeName(Rigidity_data_type2 rigidity)
    {
        string result =
            $"Analytical Link Type ({(rigidity.Motions.X_pos.NullByDistance() ? "R" : "F")}, {(rigidity.Motions.Y_pos.NullByDistance() ? "R" : "F")}, {(rigidity.Motions.Z_pos.NullByDistance() ? "R" : "F")}) " +
            $"({(rigidity.Rotations.X_pos.NullByDistance() ? "R" : "F")}, {(rigidity.Rotations.Y_pos.NullByDistance() ? "R" : "F")}, {(rigidity.Rotations.Z_pos.NullByDistance() ? "R" : "F")})";
        return result;
    }
}
