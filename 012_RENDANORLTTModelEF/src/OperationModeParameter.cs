/*
 * Holds one named parameter of an operation mode, with its value and type kept as strings. A null
 * TestGroupId lets OperationMode list it for every group.
 */
namespace RENDANOR.LTT.Model.EF
{
    public class OperationModeParameter
    {
        public int ParamId { get; set; }
        public int OperationModeId { get; set; }
        public int? TestGroupId { get; set; } // Parameter can also be correlated with a test group
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }

        public virtual OperationMode OperationMode { get; set; }
        public virtual TestGroup TestGroup { get; set; }
    }
}
