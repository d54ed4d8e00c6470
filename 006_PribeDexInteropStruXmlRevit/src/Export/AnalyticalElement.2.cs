/*
 * Pairs a Revit element of type TModel with a value of any TType and exposes both read-only; the
 * debugger shows the element's integer id together with that value.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
    using System;
    using System.Diagnostics;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;

    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public class AnalyticalElement<TType, TModel>
        where TModel : Autodesk.Revit.DB.Element
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TModel model;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TType type;

        public AnalyticalElement(TModel model, TType type)
        {
            this.model = model;
            this.type = type;
        }

        public TModel Model
        {
            get
            {
                return this.model;
            }
        }

        public TType Type
        {
            get
            {
                return this.type;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay
        {
            get
            {
                // The placeholders are swapped, so the type value comes first: a type formatting
                // as "Beam" and element id 1234 display as "Analytical Beam: 1234".
                return String.Format(
                    "Analytical {1}: {0}",
                  this.model.Id.IntegerValue,
                    this.type
                );
            }
        }
    }
}
