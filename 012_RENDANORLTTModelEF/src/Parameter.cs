/*
 * Pairs a name and description with a ParameterType and a value held as object. STRING is 0.
 */
namespace RENDANOR.LTT.Model.EF
{
    public enum ParameterType
    {
        STRING = 0,
        NUMBER,
        BOOL,
        ENUM
    }

    public struct Parameter
    {
        public string Description { get; set; }

        public string Name { get; set; }

        public ParameterType Type { get; set; }

        public object Value { get; set; }
    }
}
