/*
 * Holds the solution_BC4 option: a horizontal and a vertical Plate_2d_1w plus a bolt pair, each an
 * optional child element written in that order. Unlike BC1 to BC3, it has no plate_offset
 * attribute.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true, Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_typeSolution_BC4")]
	public class Beam_to_column_typeSolution_BC4
	{
		private Plate_2d_1w h_plateField;
		private Plate_2d_1w v_plateField;
		private Pair_1o boltsField;
		[XmlElement("h_plate")]
		public Plate_2d_1w H_plate
		{
			get
			{
				return h_plateField;
			}

			set
			{
				h_plateField = value;
			}

		}

		[XmlElement("v_plate")]
		public Plate_2d_1w V_plate
		{
			get
			{
				return v_plateField;
			}

			set
			{
				v_plateField = value;
			}

		}

		[XmlElement("bolts")]
		public Pair_1o Bolts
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
