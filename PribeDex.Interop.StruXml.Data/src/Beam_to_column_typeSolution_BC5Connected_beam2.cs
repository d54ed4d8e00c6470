/*
 * Wraps the optional second beam of solution_BC5: a beam_end child element and a guid attribute,
 * each left out of the XML when null. The guid is a plain string with no format check here.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true, Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_typeSolution_BC5Connected_beam2")]
	public class Beam_to_column_typeSolution_BC5Connected_beam2
	{
		private Beam_end beam_endField;
		private string guidField;
		[XmlElement("beam_end")]
		public Beam_end Beam_end
		{
			get
			{
				return beam_endField;
			}

			set
			{
				beam_endField = value;
			}

		}

		[XmlAttribute(AttributeName = "guid")]
		public string Guid
		{
			get
			{
				return guidField;
			}

			set
			{
				guidField = value;
			}

		}
	}
}
