namespace PribeDex.Interop.StruXml.Mapping.Annotations
{
    using System;

    /// <summary>
    /// Bit flags: each member is a distinct power of two so kinds can be combined; a new kind needs
    /// the next free bit (16).
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines three kinds to 7 (4 | 2 | 1); only InstantiatedNoFixedConstructorSignature is
        /// left out.
        /// </summary>
        Default = InstantiatedWithFixedConstructorSignature | Assign | Access,

        /// <summary>
        /// Indicates implicit read access to a member.
        /// </summary>
        Access = 1,

        /// <summary>Indicates implicit assignment to a member.</summary>
        Assign = 2,

        /// <summary>Indicates implicit instantiation of a type with fixed constructor signature.</summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>Indicates implicit instantiation of a type without constructor invocation.</summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>Specifies the details of implicitly used symbol when it is marked with MeansImplicitUseAttribute or ImplicitUseKindAttribute.</summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Equals Itself (1), so members are not covered unless Members or WithMembers is given.
        /// </summary>
        Default = Itself,

        /// <summary>Itself.</summary>
        Itself = 1,

        /// <summary>Members</summary>
        Members = 2,

        /// <summary>Itself and members.</summary>
        WithMembers = Itself | Members,
    }
}
