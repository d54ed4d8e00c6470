/*
 * Wraps a Revit analytical model for export, together with its type element and its host element.
 * The first class takes a type constrained to Element. It rejects nulls, and Cast narrows a
 * general Element-typed instance to a specific TType. The second class pairs a model of any
 * Element subtype with a type of any kind and does no checks. Both classes show a short label in
 * the debugger instead of their fields.
 */
using System;
using System.Diagnostics;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export
{
	[DebuggerDisplay("{DebuggerDisplay, nq}")]
	public class AnalyticalElement<TType>
		where TType : Element
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Element host;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AnalyticalModel model;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TType type;

		public AnalyticalElement(AnalyticalModel model, TType type, Element host)
		{
			// All three arguments are checked here, so Host, Model and Type never return null on
			// this class.
			if (model == null)
				throw new ArgumentNullException("model");

			if (type == null)
				throw new ArgumentNullException("type");

			if (host == null)
				throw new ArgumentNullException("host");

			this.model = model;
			this.type = type;
			this.host = host;
		}

		public Element Host
		{
			get { return host; }
		}

		public AnalyticalModel Model
		{
			get { return model; }
		}

		public TType Type
		{
			get { return type; }
		}

		/// <summary>
		/// The same element with its type as TType, or null when the type is no TType; callers drop
		/// those with TrimNull.
		/// </summary>
		public static AnalyticalElement<TType> Cast(AnalyticalElement<Element> element)
			=> element.Type is TType type ? new AnalyticalElement<TType>(element.Model, type, element.Host) : null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string DebuggerDisplay
		{
			get
			{
				var name = type.Category.Name;
				// Drops one trailing 's' from the category name, so "Walls" becomes "Wall" and the
				// label reads "Analytical Wall: 4711". The number is the model's id, not the
				// type's.
				if (!String.IsNullOrWhiteSpace(name) && name.Length > 0 && name[name.Length - 1] == 's')
					name = name.Substring(0, name.Length - 1);

				return String.Format("Analytical {1}: {0}", model.Id.IntegerValue, name);
			}
		}
	}


	[DebuggerDisplay("{DebuggerDisplay, nq}")]
	public class AnalyticalElement<TType, TModel>
		where TModel : Element
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TModel model;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TType type;

		/// <summary>
		/// Unlike the class above, null is accepted here, but DebuggerDisplay dereferences model.
		/// </summary>
		public AnalyticalElement(TModel model, TType type)
		{
			this.model = model;
			this.type = type;
		}

		public TModel Model
		{
			get { return model; }
		}

		public TType Type
		{
			get { return type; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string DebuggerDisplay
		{
			get
			{
				// The type is shown through its own ToString, because TType has no constraint.
				return String.Format("Analytical {1}: {0}", model.Id.IntegerValue, type);
			}
		}
	}
}
