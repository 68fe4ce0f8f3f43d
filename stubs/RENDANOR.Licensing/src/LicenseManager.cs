// Stand-in for the RENDANOR licence service (RENDANOR.Licensing): LicenseManager, LicenseProperties
// and LicenseStatus with the members the callers use. There is no licence service here, so every
// check is refused: the status is always Undefined, no key is read or accepted, no trial is
// granted whatever the properties, date or settings, and no machine fingerprint is taken.
namespace RENDANOR.Licensing
{
    public enum LicenseStatus
    {
        Undefined
    }

    public class LicenseProperties
    {
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public int TrialDays { get; set; }
    }

    public class LicenseManager
    {
        private LicenseManager(string additionalStatusMessage)
        {
            AdditionalStatusMessage = additionalStatusMessage;
        }

        public LicenseStatus Status => LicenseStatus.Undefined;
        public string AdditionalStatusMessage { get; }
        public string LicenseKey => "";
        public string EncryptedFingerprint => "";
        public string FullFingerprint => "";

        public static LicenseManager DoLicenseCheck(LicenseProperties properties)
        {
            return new LicenseManager("no licence service is available; the licence for '" + properties.ProductName
                                      + "' (" + properties.ProductId + ") is refused");
        }
    }
}
