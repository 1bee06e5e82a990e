namespace SolroFen.Internal
{
    /// <summary>
    /// The certificate authentication modes the web service host asks for. 0 means off; any other
    /// value makes the host require Windows client credentials. In the product the native core
    /// holds these modes; its stand-in (stubs/Kernel) holds no security settings, so both are off.
    /// </summary>
    public static class Security
    {
        public static int GetCertificateAuthenticationMode()
        {
            return 0;
        }

        public static int GetClientCertificateAuthenticationMode()
        {
            return 0;
        }
    }
}
