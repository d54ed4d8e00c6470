/*
 * Holds the solution_BC1 option: an end plate, a heel plate and a bolt pair as optional child
 * elements, plus a plate_offset attribute. Any null child is left out of the XML.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true, Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_typeSolution_BC1")]
	public class Beam_to_column_typeSolution_BC1
	{
		private Plate_3d_2w end_plateField;
		private Plate_3d_2hw heelField;
		private Pair_1o boltsField;
		private int plate_offsetField;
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

		/// <summary>
		/// An int with no Specified switch, so it is always written, as 0 when never set.
		/// </summary>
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
