namespace RENDANOR.LTT.ViewModels.Wizard
{
    /// <summary>
    /// Value type of a signal, as chosen in the signals page of the project wizard.
    /// </summary>
    public enum SignalValueType
    {
        String,
        Bool,
        Uint8Array
    }
}
