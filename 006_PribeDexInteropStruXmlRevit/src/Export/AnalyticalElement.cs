/*
 * Bundles an analytical model, the Revit element that gives its type and the host element,
 * rejecting null for any of the three at construction. The debugger view shows the model's integer
 * id with the type element's category name, cut by one trailing 's' so that a plural category
 * reads as singular.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
    using System;
    using System.Diagnostics;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;

    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public class AnalyticalElement<TType>
        where TType : Autodesk.Revit.DB.Element
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Element host;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly AnalyticalModel model;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TType type;

        /// <summary>
        /// Parameters come as model, type, host, which is not the order the fields are declared in.
        /// </summary>
        public AnalyticalElement(AnalyticalModel model, TType type, Element host)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            this.model = model;
            this.type = type;
            this.host = host;
        }

        public Element Host
        {
            get
            {
                return this.host;
            }
        }

        public AnalyticalModel Model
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
                // The category comes from the type element, not the host or the model; "Structural
                // Columns" with model id 42 becomes "Analytical Structural Column: 42".
                var category = this.type.Category.Name;
                // IsNullOrWhiteSpace protects the last-character index, and a one-letter name "s"
                // becomes an empty string.
                if (!String.IsNullOrWhiteSpace(category)
                 && category.Length > 0
                 && category[category.Length - 1] == 's')
                {
                    category = category.Substring(0, category.Length - 1);
                }

                return String.Format(
                    "Analytical {1}: {0}",
                    this.model.Id.IntegerValue,
                    category
                );
            }
        }
    }
}
