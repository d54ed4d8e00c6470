/*
 * Holds the solution_BC3 option. It matches solution_BC2 except that its cover plate is a
 * Plate_3d_1hw, whose welds are a nested element rather than a single leg attribute. Null children
 * are skipped.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true, Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_typeSolution_BC3")]
	public class Beam_to_column_typeSolution_BC3
	{
		/// <summary>
		/// Field order sets the order of child elements in the output, so reordering these fields
		/// changes the XML.
		/// </summary>
		private Plate_3d_1hw cover_plateField;
		private Plate_3d_2w end_plateField;
		private Plate_3d_2hw heelField;
		private Pair_1o boltsField;
		private int plate_offsetField;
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

		[XmlElement("end_plate")]
		public Plate_3d_2w End_plate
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

		[XmlElement("heel")]
		public Plate_3d_2hw Heel
		{
			get
			{
				return heelField;
			}

			set
			{
				heelField = value;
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

		[XmlAttribute(AttributeName = "plate_offset")]
		public int Plate_offset
		{
			get
			{
				return plate_offsetField;
			}

			set
			{
				plate_offsetField = value;
			}

		}
	}
}
