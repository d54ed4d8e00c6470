/*
 * Holds the solution_BC6 option: a Plate_2d2o_2w end plate and bolts laid out as Divided_lines_2o.
 * Both are optional child elements, written end_plate first and omitted when null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true, Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_typeSolution_BC6")]
	public class Beam_to_column_typeSolution_BC6
	{
		private Plate_2d2o_2w end_plateField;
		private Divided_lines_2o boltsField;
		[XmlElement("end_plate")]
		public Plate_2d2o_2w End_plate
		{
			get
			{
				return end_plateField;
			}

			set
			{
				end_plateField = value;
			}

		}

		[XmlElement("bolts")]
		public Divided_lines_2o Bolts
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
