/*
 * Stores one named parameter of a DutType as text, with its Type string kept beside the Value
 * instead of a typed field.
 */
namespace RENDANOR.LTT.Model.EF
{
    using System;

    public class DutTypeParameter
    {
        public int ParamID { get; set; }

        public int DutTypeId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }

        public virtual DutType DutType { get; set; }
    }
}
