/*
 * Describes welds by a leg size and an optional horizontal_welds attribute. A Specified flag
 * tracks whether that attribute is present: XmlSerializer checks it when writing and sets it when
 * reading.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("hardened_welds", Namespace = "urn:pribedex")]
	[XmlRoot("hardened_welds", Namespace = "urn:pribedex", IsNullable = true)]
	public class Hardened_welds
	{
		private int legField;
		private Horizontal_welds horizontal_weldsField;
		private bool horizontal_weldsFieldSpecified;
		[XmlAttribute(AttributeName = "leg")]
		public int Leg
		{
			get
			{
				return legField;
			}

			set
			{
				legField = value;
			}

		}

		[XmlAttribute(AttributeName = "horizontal_welds")]
		public Horizontal_welds Horizontal_welds
		{
			get
			{
				return horizontal_weldsField;
			}

			set
			{
				horizontal_weldsField = value;
				// Any assignment turns the attribute on. To leave it out, set
				// Horizontal_weldsSpecified to false after the last assignment, since a later set
				// switches it back on.
				this.Horizontal_weldsSpecified = true;
			}

		}

		[XmlIgnore()]
		public bool Horizontal_weldsSpecified
		{
			get
			{
				return horizontal_weldsFieldSpecified;
			}

			set
			{
				horizontal_weldsFieldSpecified = value;
			}

		}
	}
}
