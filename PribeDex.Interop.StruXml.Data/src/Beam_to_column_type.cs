/*
 * Maps one beam-to-column connection for XmlSerializer. Two references name the column and the
 * connected beam, one child element carries the chosen solution, and attributes hold guid, change
 * time, action and an order id. The solution slot is a single object whose XML element name
 * decides its type, so at most one solution is read or written.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("beam_to_column_type", Namespace = "urn:pribedex")]
	[XmlRoot("beam_to_column_type", Namespace = "urn:pribedex", IsNullable = true)]
	public class Beam_to_column_type
	{
		private Reference_type columnField;
		private Reference_type connected_beamField;
		private object itemField;
		private string guidField;
		private System.DateTime last_changeField;
		private Modification_type actionField;
		private string hash_order_idField;
		public Beam_to_column_type()
		{
			// Starts at "-1" so an object built in code, or read from XML without hash_order_id,
			// equals the DefaultValue, and the attribute is then left out when written.
			this.hash_order_idField = "-1";
		}

		[XmlElement("column")]
		public Reference_type Column
		{
			get
			{
				return columnField;
			}

			set
			{
				columnField = value;
			}

		}

		[XmlElement("connected_beam")]
		public Reference_type Connected_beam
		{
			get
			{
				return connected_beamField;
			}

			set
			{
				connected_beamField = value;
			}

		}

		/// <summary>
		/// On read, the element name picks the class: solution_BC3 yields
		/// Beam_to_column_typeSolution_BC3. On write, Item's runtime type picks the name, and
		/// XmlSerializer throws for a type not listed here. A null Item writes no solution.
		/// </summary>
		[XmlElement("solution_BC1", typeof(Beam_to_column_typeSolution_BC1))]
		[XmlElement("solution_BC2", typeof(Beam_to_column_typeSolution_BC2))]
		[XmlElement("solution_BC3", typeof(Beam_to_column_typeSolution_BC3))]
		[XmlElement("solution_BC4", typeof(Beam_to_column_typeSolution_BC4))]
		[XmlElement("solution_BC5", typeof(Beam_to_column_typeSolution_BC5))]
		[XmlElement("solution_BC6", typeof(Beam_to_column_typeSolution_BC6))]
		[XmlElement("solution_BC7", typeof(Beam_to_column_typeSolution_BC7))]
		[XmlElement("solution_BC8", typeof(Beam_to_column_typeSolution_BC8))]
		public object Item
		{
			get
			{
				return itemField;
			}

			set
			{
				itemField = value;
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

		[XmlAttribute(AttributeName = "last_change")]
		public System.DateTime Last_change
		{
			get
			{
				return last_changeField;
			}

			set
			{
				last_changeField = value;
			}

		}

		[XmlAttribute(AttributeName = "action")]
		public Modification_type Action
		{
			get
			{
				return actionField;
			}

			set
			{
				actionField = value;
			}

		}

		/// <summary>
		/// Kept as a string typed xs:integer, so no numeric range applies here. The default check
		/// compares text, so only exactly "-1" is omitted.
		/// </summary>
		[XmlAttribute(DataType = "integer", AttributeName = "hash_order_id")]
		[DefaultValue("-1")]
		public string Hash_order_id
		{
			get
			{
				return hash_order_idField;
			}

			set
			{
				hash_order_idField = value;
			}

		}
	}
}
