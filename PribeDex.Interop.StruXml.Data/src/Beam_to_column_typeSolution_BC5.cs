/*
 * Holds the solution_BC5 option, built from beam ends rather than plates directly. It has a
 * Beam_end for the connected beam, an optional second beam with its own Beam_end and guid, and
 * top, bottom and diagonal stiffeners. Every member is an optional child element, left out when
 * null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true, Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_typeSolution_BC5")]
	public class Beam_to_column_typeSolution_BC5
	{
		private Beam_end beam_endField;
		private Beam_to_column_typeSolution_BC5Connected_beam2 connected_beam2Field;
		private Placed_stiffener top_stiffenerField;
		private Placed_stiffener bottom_stiffenerField;
		private Diagonal_stiffener diagonal_stiffenerField;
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

		/// <summary>
		/// The second beam appears only when this element is present. It carries its own guid
		/// attribute, apart from the connected_beam reference on the parent Beam_to_column_type.
		/// </summary>
		[XmlElement("connected_beam2")]
		public Beam_to_column_typeSolution_BC5Connected_beam2 Connected_beam2
		{
			get
			{
				return connected_beam2Field;
			}

			set
			{
				connected_beam2Field = value;
			}

		}

		[XmlElement("top_stiffener")]
		public Placed_stiffener Top_stiffener
		{
			get
			{
				return top_stiffenerField;
			}

			set
			{
				top_stiffenerField = value;
			}

		}

		[XmlElement("bottom_stiffener")]
		public Placed_stiffener Bottom_stiffener
		{
			get
			{
				return bottom_stiffenerField;
			}

			set
			{
				bottom_stiffenerField = value;
			}

		}

		[XmlElement("diagonal_stiffener")]
		public Diagonal_stiffener Diagonal_stiffener
		{
			get
			{
				return diagonal_stiffenerField;
			}

			set
			{
				diagonal_stiffenerField = value;
			}

		}
	}
}
