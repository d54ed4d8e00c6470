/*
 * Converts Revit analytical links into connected-points records, one per link that can be
 * exported. ProcessAnalyticalLinks loops over the links and keeps every non-null result.
 * ProcessAnalyticalLink needs both connected elements to carry an identity already, so those
 * elements must be processed first. It also needs a link type to supply the rigidity. It then
 * assigns or refreshes the link's own identity and writes it back to the link, logging success or
 * the reason for a skip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.Properties;

namespace PribeDex.Interop.StruXml.Revit.Export
{
	internal class AnalyticalLinkExtractor : BaseExtractor
	{
		public AnalyticalLinkExtractor(BaseExtractorParams baseParams)
			: base(baseParams)
		{
		}

		public List<Connected_points_type> ProcessAnalyticalLinks(IEnumerable<AnalyticalLink> collection)
		{
			var list = new List<Connected_points_type>();

			foreach (var element in collection)
			{
				var type = ProcessAnalyticalLink(element);
				if (type != null)
					list.Add(type);

				// Progress advances by one for every input link, including skipped ones, so it
				// counts the links read rather than the records produced.
				Report(1);
			}

			return list;
		}

		public Connected_points_type ProcessAnalyticalLink(AnalyticalLink link)
		{
			// A null identity means the link has never been exported, and later this selects Added
			// instead of Modified.
			var identity = AnalyticalSchemas.GetEntity<Identity>(link);
			var baseInfo = new[] { "Analytical Link", link.Name, link.Id.ToString() };

			// Starts as NotExported and switches only on the success path. Failure entries
			// therefore keep NotExported and any earlier GUID.
			var info = new ExtendedReportItemData
			{
				AttributeOperation = ExtendedReportItemData.NotExported,
				AttributeName = "Analytical Link",
				AttributeType = link.Name,
				AttributeID = link.Id.ToString(),
				GUID = identity != null ? identity.Guid.ToString() : null
			};

			var start = link.Start.ToPoint3D();
			var end = link.End.ToPoint3D();

			var startId = link.GetStartElement();
			var endId = link.GetEndElement();

			var doc = UIDocument.Document;

			var startElt = doc.GetElement(startId);
			var endElt = doc.GetElement(endId);

			// Both connected elements must already carry an identity; otherwise the link is
			// logged and skipped.
			var si = AnalyticalSchemas.GetEntity<Identity>(startElt);
			var ei = AnalyticalSchemas.GetEntity<Identity>(endElt);
			if (si == null || ei == null)
			{
				Report(LogEntry.Error(info, CreateShowElementAction(link), Resources.ElementExportFailedWithError, PribeDex.Interop.Common.Summarize(baseInfo, "Connected element has not been exported.")));
				return null;
			}

			var points = new List<Point_type_3d> {start, end};
			var refs = new List<Reference_type>
			{
				new Reference_type {Guid = si.Guid.ToString()},
				new Reference_type {Guid = ei.Guid.ToString()}
			};

			Element stiffness;

			try
			{
				// First throws InvalidOperationException, which is a SystemException, when no
				// valid type resolves to an AnalyticalLinkType. That includes an empty list.
				stiffness = link.GetValidTypes()
								.Select(x => doc.GetElement(x))
								.First(x => x is AnalyticalLinkType);
			}
			catch (System.SystemException)
			{
				Report(LogEntry.Error(info, CreateShowElementAction(link), Resources.ElementExportFailedWithError, PribeDex.Interop.Common.Summarize(baseInfo, "Missing stiffness data.")));
				return null;
			}

			// The cast cannot fail, because First matched only AnalyticalLinkType.
			var data = ((AnalyticalLinkType)stiffness).GetSimple_stiffness_type();

			var action = Modification_type.Modified;
			if (identity == null)
			{
				action = Modification_type.Added;
				// A new identity gets a fresh Guid, the current time and HasChanged false.
				identity = new Identity(Guid.NewGuid(), global::PribeDex.Interop.StruXmlTime.Now, false);
			}
			else
				identity.HasChanged = false;

			// The identity is stored on the link before the record is built, so the GUID in the
			// output matches the one saved in the model.
			AnalyticalSchemas.SetEntity(link, identity);

			// The local axes are always unit X and unit Y, whatever the direction between the two
			// points.
			var itemType = new Connected_points_type
			{
				Point = points,
				Local_x = Point_type_3d.UnitX,
				Local_y = Point_type_3d.UnitY,
				Ref = refs,
				Last_change = identity.LastChangedDate,
				Action = action,
				Guid = identity.Guid.ToString()
			};
			itemType.Set(ItemsChoiceType7.rigidity, data);

			info.AttributeOperation = ExtendedReportItemData.Exported;
			info.GUID = identity.Guid.ToString();
			Report(LogEntry.Success(info, CreateShowElementAction(link), Resources.ElementSuccessfullyExported, baseInfo));

			return itemType;
		}
	}
}
