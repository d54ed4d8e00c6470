namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    using System;
    using PribeDex.Interop.StruXml.Data;

    class ActiveCode : BaseData
    {
        public ActiveCode(Eurocodetype code, bool isDefaultCode)
        {
            this.code = code;
            this.isDefaultCode = isDefaultCode;
        }
        /// <summary>
        /// Enum.TryParse is case-sensitive here. Numeric text also parses, even to values the enum
        /// does not define. Null or unmatched text gives Na (n/a).
        /// </summary>
        public ActiveCode(string code, bool isDefaultCode)
        {
            if (Enum.TryParse(code, out PribeDex.Interop.StruXml.Data.Eurocodetype enumCode))
            {
                this.code = enumCode;
            }
            else
            {
                this.code = Eurocodetype.Na;
            }
            this.isDefaultCode = isDefaultCode;
        }
        
        private PribeDex.Interop.StruXml.Data.Eurocodetype code;
        public PribeDex.Interop.StruXml.Data.Eurocodetype Code
        {
            get { return this.code; }
            set { this.code = value; }
        }

        private bool isDefaultCode;
        public bool IsDefaultCode
        {
            get { return this.isDefaultCode; }
            set { this.isDefaultCode = value; }
        }
    }
}
