/*
 * Supplies one shared ISecMapDst labelled "<Default>" whose section can be assigned once. Every
 * instance of the private type compares equal and hashes to zero.
 */
using PribeDex.Interop.StruXml.Data;
using System;

namespace PribeDex.Interop.StruXml.Revit.Export.Mapping.Sec;

/// <summary>
/// Singleton implementation of the ISecMapDst interface representing a default section.
/// </summary>
internal static class SecMapDstDefault
{
	public static readonly ISecMapDst Instance = new SecMapDstDefaultImpl();

	private class SecMapDstDefaultImpl : ISecMapDst
	{
		public string Text => "<Default>";

		private Section_type section;

		public Section_type Section
		{
			get => section;
			set
			{
				// Instance is static, so a section set on it stays for every later user of this
				// object. Setting null does not lock it.
				if (section != null)
				{
					throw new InvalidOperationException("Cannot set section on default mapping.");
				}

				section = value;
			}
		}

		public override bool Equals(object obj)
		{
			return obj is SecMapDstDefault.SecMapDstDefaultImpl;
		}

		public override int GetHashCode()
		{
			return 0;
		}
	}
}
