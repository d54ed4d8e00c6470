/*
 * Models the design code choices as a closed set of sixteen shared instances. Each instance pairs
 * a Eurocodetype national-annex value with a Standardtype and a display name. The private
 * constructor means the static fields are the only instances, and the read-only properties hand
 * out those same objects, so two lookups of the same code are equal by reference. GetAll lists
 * them in a fixed order, and GetCodeStandard searches that list to map an enum value back to its
 * instance.
 */
namespace PribeDex.Interop.StruXml
{
    using System.Diagnostics;
    using PribeDex.Interop.StruXml.Data;

    /// <summary>
    /// The debugger shows the display name from the private DebuggerDisplay property in place of
    /// the type name, and nq drops the surrounding quotation marks.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public class CodeStandard
    {
        /// <summary>
        /// Only this instance uses Eurocodetype.Na and Standardtype.General; the other fifteen all
        /// use Standardtype.EC.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard CodeIndependentInstance = new CodeStandard(Eurocodetype.Na, Standardtype.General, "Code independent");
        
        /// <summary>
        /// The base Eurocode entry; each following field adds one national annex, named in brackets
        /// in its display name, with its own Eurocodetype value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard StandardEurocodeInstance = new CodeStandard(Eurocodetype.Common, Standardtype.EC, "Eurocode");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard BelgianEurocodeInstance = new CodeStandard(Eurocodetype.B, Standardtype.EC, "Eurocode (NA: Belgian)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard BritishEurocodeInstance = new CodeStandard(Eurocodetype.GB, Standardtype.EC, "Eurocode (NA: British)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard DanishEurocodeInstance = new CodeStandard(Eurocodetype.DK, Standardtype.EC, "Eurocode (NA: Danish)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard DutchEurocodeInstance = new CodeStandard(Eurocodetype.NL, Standardtype.EC, "Eurocode (NA: Dutch)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard EstonianEurocodeInstance = new CodeStandard(Eurocodetype.EST, Standardtype.EC, "Eurocode (NA: Estonian)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard FinnishEurocodeInstance = new CodeStandard(Eurocodetype.FIN, Standardtype.EC, "Eurocode (NA: Finnish)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard GermanEurocodeInstance = new CodeStandard(Eurocodetype.D, Standardtype.EC, "Eurocode (NA: German)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard HungarianEurocodeInstance = new CodeStandard(Eurocodetype.H, Standardtype.EC, "Eurocode (NA: Hungarian)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard LatvianEurocodeInstance = new CodeStandard(Eurocodetype.LV, Standardtype.EC, "Eurocode (NA: Latvian)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard NorwegianEurocodeInstance = new CodeStandard(Eurocodetype.N, Standardtype.EC, "Eurocode (NA: Norwegian)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard PolishEurocodeInstance = new CodeStandard(Eurocodetype.PL, Standardtype.EC, "Eurocode (NA: Polish)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard RomanianEurocodeInstance = new CodeStandard(Eurocodetype.RO, Standardtype.EC, "Eurocode (NA: Romanian)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard SpanishEurocodeInstance = new CodeStandard(Eurocodetype.E, Standardtype.EC, "Eurocode (NA: Spanish)");
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly CodeStandard SwedishEurocodeInstance = new CodeStandard(Eurocodetype.S, Standardtype.EC, "Eurocode (NA: Swedish)");

        /// <summary>
        /// Readonly fields are set once in the constructor, so an instance never changes after the
        /// static initializers run. They are hidden from the debugger because the public properties
        /// show the same values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Eurocodetype eurocode;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string name;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Standardtype standard;

        /// <summary>
        /// Private, so no code outside this class can create further instances; the sixteen static
        /// fields above are the whole set that GetAll and GetCodeStandard work over.
        /// </summary>
        private CodeStandard(Eurocodetype eurocode, Standardtype standard, string name)
        {
            this.eurocode = eurocode;
            this.standard = standard;
            this.name = name;
        }

        /// <summary>
        /// Each static property returns its cached field rather than constructing a new object, so
        /// repeated calls yield the same instance.
        /// </summary>
        public static CodeStandard CodeIndependent
        {
            get
            {
                return CodeIndependentInstance;
            }
        }
        
        public static CodeStandard StandardEurocode
        {
            get
            {
                return StandardEurocodeInstance;
            }
        }
        
        public static CodeStandard BelgianEurocode
        {
            get
            {
                return BelgianEurocodeInstance;
            }
        }
        
        public static CodeStandard BritishEurocode
        {
            get
            {
                return BritishEurocodeInstance;
            }
        }
        
        public static CodeStandard DanishEurocode
        {
            get
            {
                return DanishEurocodeInstance;
            }
        }
        
        public static CodeStandard DutchEurocode
        {
            get
            {
                return DutchEurocodeInstance;
            }
        }
        
        public static CodeStandard EstonianEurocode
        {
            get
            {
                return EstonianEurocodeInstance;
            }
        }
        
        public static CodeStandard FinnishEurocode
        {
            get
            {
                return FinnishEurocodeInstance;
            }
        }
        
        public static CodeStandard GermanEurocode
        {
            get
            {
                return GermanEurocodeInstance;
            }
        }
        
        public static CodeStandard HungarianEurocode
        {
            get
            {
                return HungarianEurocodeInstance;
            }
        }
        
        public static CodeStandard LatvianEurocode
        {
            get
            {
                return LatvianEurocodeInstance;
            }
        }
        
        public static CodeStandard NorwegianEurocode
        {
            get
            {
                return NorwegianEurocodeInstance;
            }
        }

        public static CodeStandard PolishEurocode
        {
            get
            {
                return PolishEurocodeInstance;
            }
        }
        
        public static CodeStandard RomanianEurocode
        {
            get
            {
                return RomanianEurocodeInstance;
            }
        }

        public static CodeStandard SpanishEurocode
        {
            get
            {
                return SpanishEurocodeInstance;
            }
        }

        public static CodeStandard SwedishEurocode
        {
            get
            {
                return SwedishEurocodeInstance;
            }
        }

        /// <summary>
        /// The Eurocodetype values are distinct across all sixteen instances, which makes this the
        /// key that GetCodeStandard matches on.
        /// </summary>
        public Eurocodetype Eurocode
        {
            get { return this.eurocode; }
        }

        public string Name
        {
            get { return this.name; }
        }
        
        /// <summary>
        /// General for CodeIndependent, EC for every other instance.
        /// </summary>
        public Standardtype Standard
        {
            get { return this.standard; }
        }
        
        /// <summary>
        /// With a single placeholder, string.Format yields just the name. The property is kept
        /// private and hidden so it does not show up as a member in the debugger view.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay
        {
            get { return string.Format("{0}", this.name); }
        }

        /// <summary>
        /// Builds a new list on each call, so callers may add, remove or reorder entries without
        /// affecting the shared instances or later calls. The order is fixed: code independent
        /// first, then the base Eurocode, then the fourteen national annexes alphabetically by
        /// their English names, sixteen entries in all.
        /// </summary>
        public static System.Collections.Generic.List<CodeStandard> GetAll()
        {
            return new System.Collections.Generic.List<CodeStandard>
            {
                CodeIndependent, 
                StandardEurocode, 
                BelgianEurocode, 
                BritishEurocode, 
                DanishEurocode, 
                DutchEurocode, 
                EstonianEurocode, 
                FinnishEurocode, 
                GermanEurocode, 
                HungarianEurocode, 
                LatvianEurocode, 
                NorwegianEurocode, 
                PolishEurocode, 
                RomanianEurocode, 
                SpanishEurocode, 
                SwedishEurocode
            };
        }

        /// <summary>
        /// List.Find scans in order and returns the first match, or null when no instance has the
        /// given value, so callers must handle null for any Eurocodetype value outside the sixteen.
        /// For example, Eurocodetype.DK returns the same object as DanishEurocode, whose Name is
        /// "Eurocode (NA: Danish)". Each call allocates a fresh list through GetAll.
        /// </summary>
        public static CodeStandard GetCodeStandard(Eurocodetype eurocode)
        {
            return GetAll().Find(codeStandard => codeStandard.Eurocode == eurocode);
        }
    }
}
