/*
 * Possible outcomes of a hash comparison: equal, not equal, missing, or other.
 */
namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager
{
    public enum HashResultStatus
    {
        Equal,
        NotEqual,
        Missing,
        Other
    }
}
