/*
 * Privacy consent states, with explicit values zero to three.
 */
namespace GameFramework {
    public enum PrivacyDataConsent {
        Unknow  = 0,
        Request = 1,
        Granted = 2,
        Denied  = 3
    }
}
