using System;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    /// <summary>
    /// Class stores active Eurocode data to save into Revit document global settings.
    /// </summary>
    /// <seealso cref="PribeDex.Interop.StruXml.Revit.SchemaData.BaseData" />
    internal class ActiveCode : BaseData
    {
        private Eurocodetype code;
        private bool isDefaultCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveCode"/> class.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="isDefaultCode">if set to <c>true</c> [is default code].</param>
        public ActiveCode(Eurocodetype code, bool isDefaultCode)
        {
            this.code = code;
            this.isDefaultCode = isDefaultCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveCode"/> class.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="isDefaultCode">if set to <c>true</c> [is default code].</param>
        public ActiveCode(string code, bool isDefaultCode)
        {
            // An unrecognized code string falls back to ČSN_EN_1993_3, so parsing never throws.
            Eurocodetype c;
            this.code = Enum.TryParse(code, out c) ? c : Eurocodetype.ČSN_EN_1993_3;
            this.isDefaultCode = isDefaultCode;
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        public Eurocodetype Code
        {
            get
            {
                return code;
            }

            set
            {
                code = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is default code.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is default code; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultCode
        {
            get
            {
                return isDefaultCode;
            }

            set
            {
                isDefaultCode = value;
            }
        }
    }
}
