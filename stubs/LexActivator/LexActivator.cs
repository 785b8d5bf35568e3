// Stand-in for Cryptlex's LexActivator library, the client of Cryptlex's licence-activation
// server. That server is not available here, so this stand-in always refuses: no licence key is
// ever accepted, nothing is activated and no network request is made. It holds only what
// Histra.Classes.CryptlexHelper calls.
using System;

namespace Cryptlex
{
    /// <summary>Result of an activation or of a licence check.</summary>
    public enum LexStatus
    {
        NotActivated,
        Ok,
        Expired,
        ServerUnreachable
    }

    public class LexActivatorException : Exception
    {
        public LexActivatorException(string message) : base(message)
        {
        }
    }

    public static class LexActivator
    {
        private static string _productId;
        private static string _licenseKey;

        public static void SetProductId(string productId)
        {
            if (string.IsNullOrEmpty(productId))
                throw new LexActivatorException("Product id is empty.");
            _productId = productId;
        }

        public static void SetLicenseKey(string licenseKey)
        {
            if (_productId == null)
                throw new LexActivatorException("Product id is not set.");
            _licenseKey = licenseKey;
        }

        /// <summary>Activation needs the licence server, which cannot be reached.</summary>
        public static LexStatus ActivateLicense()
        {
            if (string.IsNullOrEmpty(_licenseKey))
                throw new LexActivatorException("License key is not set.");
            return LexStatus.ServerUnreachable;
        }

        /// <summary>Only a licence activated on this machine is genuine; none ever is.</summary>
        public static LexStatus IsLicenseGenuine()
        {
            return LexStatus.NotActivated;
        }

        public static string GetLicenseMetadata(string key)
        {
            throw new LexActivatorException("No activated license.");
        }

        public static string GetLicenseUserName()
        {
            throw new LexActivatorException("No activated license.");
        }

        public static DateTime GetLicenseExpiryDate()
        {
            throw new LexActivatorException("No activated license.");
        }

        public static DateTime GetServerSyncGraceExpiryDate()
        {
            throw new LexActivatorException("No activated license.");
        }
    }
}
