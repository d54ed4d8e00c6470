/*
 * Provides one shared ISecMapDst labelled "<None>" that never carries a section: reading it yields
 * null, and any assignment throws. Every instance of the private type compares equal.
 */
using PribeDex.Interop.StruXml.Data;
using System;

namespace PribeDex.Interop.StruXml.Revit.Export.Mapping.Sec;
/// <summary>
/// Singleton implementation of the ISecMapDst interface representing no section.
/// </summary>
internal static class SecMapDstNone
{
	public static readonly ISecMapDst Instance = new SecMapDstNoneImpl();

	private class SecMapDstNoneImpl : ISecMapDst
	{
		public string Text => "<None>";

		public Section_type Section
		{
			get => null;
			set
			{
				throw new InvalidOperationException("Cannot set section on None mapping.");
			}
		}

		public override bool Equals(object obj)
		{
			return obj is SecMapDstNone.SecMapDstNoneImpl;
		}

		public override int GetHashCode()
		{
			return 0;
		}
	}
}
