/*
 * Turns each StruXml reference plane record into a Revit reference plane in the active view,
 * reporting progress, errors, warnings and success through the base reader. The first contour
 * supplies an origin, a normal, straight edges and a bounding cuboid, from which three points a, b
 * and c fix the plane. When the normal is horizontal, a horizontal a–b line is stretched across
 * the cuboid's footprint at its lowest Z, with c one unit below a. Otherwise c is offset from a.
 * The new element then gets a unique name and the record's identity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    using PribeDex.Interop.StruXml.Data.Geometry;
    using PribeDex.Interop.StruXml.Revit.SchemaData;
    using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class ReferencePlaneReader : BaseReader
    {
        public ReferencePlaneReader(ExternalCommandData commandData, Action<double?, LogEntry> log, SettingsVM importSettings) 
            : base(commandData, log, importSettings)
        {
        }

        /// <summary>
        /// Each record reports one unit of progress, including records whose plane could not be
        /// created.
        /// </summary>
        public void ReadReferencePlanes(List<Refplane_type> referencePlanes)
        {
            foreach (Refplane_type referencePlane in referencePlanes)
            {
                ReadReferencePlane(referencePlane);
                this.Report(1);
            }
        }

        public void ReadReferencePlane(Refplane_type referencePlane)
        {
            var identity = new Identity(new Guid(referencePlane.Guid), referencePlane.Last_change, false);
            var rep = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.Imported,
                AttributeName = "Reference Plane",
                AttributeType = "Reference Plane",
                AttributeID = referencePlane.Name + " (" + referencePlane.Guid + ")",
                GUID = identity.Guid.ToString()
            };

            var origin = referencePlane.Region.Contour[0].Edge[0].Point[0];
            var normal = referencePlane.Region.Contour[0].GetNormal().RegulateZYX();

            Point_type_3d a = null;
            Point_type_3d b = null;
            Point_type_3d c = null;
            var straight = referencePlane.Region.Contour[0].Edge.Where(q => q.Point.Count == 2).ToList();

            // Uses the longest straight edge as the a–b line; with no straight edge, a is the
            // origin and b is offset from it by a vector derived from the normal.
            Action<List<Edge_type>> setAB = straight_ =>
            {
                if (straight_.Count > 0)
                {
                    var longestStraight = straight_.OrderByDescending(q => (q.Point[1] - q.Point[0]).Length()).ToList()[0];
                    a = longestStraight.Point[0];
                    b = longestStraight.Point[1];
                }
                else
                {
                    a = origin;
                    b = origin + normal.GetSimpleNormalVector();
                }
            };

            BoundingCuboid cuboid = referencePlane.Region.Contour[0].GetCuboid();

            if (normal.IsUnitHorizontal())
            {
                // Keeps only edges whose endpoints differ in X or Y, so a purely vertical edge
                // cannot become the horizontal a–b line.
                var vertical = straight.Where(q => !q.Point[0].X.EqualByDistance(q.Point[1].X) || !q.Point[0].Y.EqualByDistance(q.Point[1].Y)).ToList();
                setAB(vertical);

                a.Z = cuboid.Min.Z;
                b.Z = cuboid.Min.Z;
                ExtendVerticalPlane(cuboid, ref a, ref b);
                // c is a copy, so lowering it leaves a untouched; the vertical offset lets a, b
                // and c span the vertical plane.
                c = new Point_type_3d(a);
                c.Z = c.Z - 1;
            }
            else
            {
                setAB(straight);
                c = a - normal % (b - a).Normalized();

                // If c falls inside the region's bounding cuboid, it is taken on the opposite side
                // of a.
                if (cuboid.Contains(c))
                {
                    c = a + normal % (b - a).Normalized();
                }
            }

            ReferencePlane revitReferencePlane = null;
            try
            {
                // Revit treats b as the bubble end, a as the free end and c as the third point
                // fixing the plane.
                revitReferencePlane = document.Create.NewReferencePlane2(b.ToXYZ(), a.ToXYZ(), c.ToXYZ(), document.ActiveView);
            }
            catch
            {
                this.ErrorReport("Reference Plane", referencePlane.Name + " (Guid: " + referencePlane.Guid + ")", "Can't create reference plane.", rep);
                return;
            }

            try
            {
                revitReferencePlane.Name = document.GetElements<ReferencePlane>().Select(x => x.Name).UniqueNewName(referencePlane.Name);
            }
            catch
            {
                rep.AttributeOperation = ExtendedReportItemData.Warning;
                // A naming failure keeps the plane, so the record ends with both a warning and a
                // success report.
                this.WarningReport("Reference Plane", referencePlane.Name + " (Guid: " + referencePlane.Guid + ")", "Can't add name.", rep.Clone());
            }

            revitReferencePlane.SetEntity(identity);
            this.SuccessReport("Reference Plane", rep.AttributeID, rep);
        }

        /// <summary>
        /// Moves a and b along their own direction so the line spans the cuboid's X and Y bounds,
        /// with a staying at the start of the direction and b at the end.
        /// </summary>
        private void ExtendVerticalPlane(BoundingCuboid cuboid, ref Point_type_3d a, ref Point_type_3d b)
        {
            var ab = (b - a).Resized(1);

            // For a line along X, abNormed has an X of ±1, so each factor equals the X distance to
            // the target bound; a.X 2 and b.X 5 in a cuboid from 0 to 10 become 0 and 10.
            if (ab.Y.NullByDistance())
            {
                var abNormed = ab / ab.X.Abs();

                if (ab.X > 0)
                {
                    b = b + abNormed * (cuboid.Max.X - b.X);
                    a = a + abNormed * (cuboid.Min.X - a.X);
                }
                else
                {
                    a = a + abNormed * (a.X - cuboid.Max.X);
                    b = b + abNormed * (b.X - cuboid.Min.X);
                }

                return;
            }
            else if (ab.X.NullByDistance())
            {
                var abNormed = ab / ab.Y.Abs();

                if (ab.Y > 0)
                {
                    b = b + abNormed * (cuboid.Max.Y - b.Y);
                    a = a + abNormed * (cuboid.Min.Y - a.Y);
                }
                else
                {
                    a = a + abNormed * (a.Y - cuboid.Max.Y);
                    b = b + abNormed * (b.Y - cuboid.Min.Y);
                }

                return;
            }

            // A diagonal line is first stretched to the X bounds, and then any end beyond the Y
            // bounds is pulled back along the line.
            var abX = ab / ab.X.Abs();

            if (ab.X > 0)
            {
                b = b + abX * (cuboid.Max.X - b.X);
                a = a + abX * (cuboid.Min.X - a.X);
            }
            else
            {
                a = a + abX * (a.X - cuboid.Max.X);
                b = b + abX * (b.X - cuboid.Min.X);
            }

            // With direction (1,1), a (1,1), b (2,2), X bounds 0 to 10 and Y bounds 0 to 4, the X
            // step gives a (0,0) and b (10,10). Because b.Y exceeds 4, b is pulled back to (4,4).
            var abY = ab / ab.Y.Abs();

            if (ab.Y > 0)
            {
                if(b.Y > cuboid.Max.Y)
                {
                    b = b + abY * (cuboid.Max.Y - b.Y);
                }

                if (a.Y < cuboid.Min.Y)
                {
                    a = a + abY * (cuboid.Min.Y - a.Y);
                }
            }
            else
            {
                if (a.Y > cuboid.Max.Y)
                {
                    a = a + abY * (a.Y - cuboid.Max.Y);
                }

                if (b.Y < cuboid.Min.Y)
                {
                    b = b + abY * (b.Y - cuboid.Min.Y);
                }
            }
        }
    }
}
