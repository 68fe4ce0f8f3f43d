using System;

namespace JetBrains.Annotations
{
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Itself is 1, so Default means the marked entity alone.
        /// </summary>
        Default = Itself,

        Itself = 1,

        Members = 2,

        /// <summary>
        /// 3, both flags set.
        /// </summary>
        WithMembers = Itself | Members
    }

    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Value 7, the sum of flags 1, 2 and 4.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Only entity marked with attribute considered used
        /// </summary>
        Access = 1,

        /// <summary>
        /// Indicates implicit assignment to a member
        /// </summary>
        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    internal enum CollectionAccessType
    {
        None = 0,

        Read = 1,

        ModifyExistingContent = 2,
        
        /// <summary>
        /// 6 is ModifyExistingContent plus flag 4, so it includes modifying existing content.
        /// </summary>
        UpdatedContent = 6
    }
}
