/*
 * Marks a mapping target labelled "<Create new>" that accepts a section at most once. Any two
 * instances compare equal, through both Equals and ==, so they are interchangeable as keys
 * whatever sections they hold.
 */
using PribeDex.Interop.StruXml.Data;
using System;

namespace PribeDex.Interop.StruXml.Revit.Export.Mapping.Sec;

/// <summary>
/// Implementation of the ISecMapDst interface representing a new section.
/// </summary>
internal class SecMapDstNew : ISecMapDst
{
	public string Text => "<Create new>";

	private Section_type section;

	public Section_type Section
	{
		get => section;
		set
		{
			// A null assignment leaves the slot open, so a later non-null value still succeeds.
			if (section != null)
			{
				throw new InvalidOperationException("Section already set for mapping.");
			}

			section = value;
		}
	}

	public override bool Equals(object obj)
	{
		return obj is SecMapDstNew;
	}

	public override int GetHashCode()
	{
		return 0;
	}

	/// <summary>
	/// Only a null compared with a non-null instance yields false; two distinct non-null instances
	/// are equal.
	/// </summary>
	public static bool operator ==(SecMapDstNew left, SecMapDstNew right)
	{
		if (object.ReferenceEquals(left, right))
		{
			return true;
		}

		if (left is null || right is null)
		{
			return false;
		}

		return true;
	}

	public static bool operator !=(SecMapDstNew left, SecMapDstNew right) => !(left == right);
}
