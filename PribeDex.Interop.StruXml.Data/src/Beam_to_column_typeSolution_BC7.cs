/*
 * Holds the solution_BC7 option, which carries only a bolt Pair; with Bolts null, the element is
 * written empty.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true, Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_typeSolution_BC7")]
	public class Beam_to_column_typeSolution_BC7
	{
		private Pair boltsField;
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
