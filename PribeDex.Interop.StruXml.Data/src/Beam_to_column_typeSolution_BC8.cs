/*
 * Holds the solution_BC8 option: a Plate_3d_1hw cover plate and a bolt Pair, written in that order
 * and each omitted when null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true, Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_typeSolution_BC8")]
	public class Beam_to_column_typeSolution_BC8
	{
		private Plate_3d_1hw cover_plateField;
		private Pair boltsField;
		[XmlElement("cover_plate")]
		public Plate_3d_1hw Cover_plate
		{
			get
			{
				return cover_plateField;
			}

			set
			{
				cover_plateField = value;
			}

		}

		[XmlElement("bolts")]
		public Pair Bolts
		{
			get
			{
				return boltsField;
			}

			set
			{
				boltsField = value;
			}

		}
	}
}
