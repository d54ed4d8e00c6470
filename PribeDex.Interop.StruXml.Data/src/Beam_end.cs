using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	/// <summary>
	/// Serialized as the "beam_end" element in the urn:pribedex namespace. Any reference left null
	/// is left out of the output, and an element missing from the input leaves its property null.
	/// </summary>
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("beam_end", Namespace = "urn:pribedex")]
	[XmlRoot("beam_end", Namespace = "urn:pribedex", IsNullable = true)]
	public class Beam_end
	{
		private Plate_2d2o_3w main_plateField;
		private Haunch top_haunchField;
		private Haunch bottom_haunchField;
		private Divided_lines_4o boltsField;
		[XmlElement("main_plate")]
		public Plate_2d2o_3w Main_plate
		{
			get
			{
				return main_plateField;
			}

			set
			{
				main_plateField = value;
			}

		}

		[XmlElement("top_haunch")]
		public Haunch Top_haunch
		{
			get
			{
				return top_haunchField;
			}

			set
			{
				top_haunchField = value;
			}

		}

		[XmlElement("bottom_haunch")]
		public Haunch Bottom_haunch
		{
			get
			{
				return bottom_haunchField;
			}

			set
			{
				bottom_haunchField = value;
			}

		}

		/// <summary>
		/// Bolt rows for this beam end. The XML type is divided_lines_4o, which holds a list of
		/// rows plus attributes for the whole bolt group.
		/// </summary>
		[XmlElement("bolts")]
		public Divided_lines_4o Bolts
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
