using System;
using System.Security.Cryptography;

namespace TeltaZo
{
    /// <summary>
    /// Provides secure password hashing and verification methods using
    /// the PBKDF2 (Rfc2898DeriveBytes) algorithm.
    /// </summary>
    public static class PasswordHasher
    {
        // Constants for hashing
        private const int SaltSize = 24; // 24 bytes for salt
        /// <summary>
        /// Salt size, hash size and WorkFactor are not stored in the output, so changing any of
        /// them makes every existing hash fail verification.
        /// </summary>
        private const int HashSize = 24; // 24 bytes for hash
        /// <summary>
        /// The PBKDF2 iteration count; this Rfc2898DeriveBytes uses HMAC-SHA1.
        /// </summary>
        private const int WorkFactor = 10101;

        /// <summary>
        /// Computes the PBKDF2 hash of the provided password, combines it with a salt, 
        /// and returns the result as a Base64 string.
        /// </summary>
        /// <param name="password">The clear-text password to hash.</param>
        /// <returns>A Base64 encoded string containing the salt and the hashed password.</returns>
        public static string HashPassword(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            byte[] salt;
            byte[] hash;

            // 1. Generate the hash and retrieve the salt
            using (var rfc2898 = new Rfc2898DeriveBytes(password, SaltSize, WorkFactor))
            {
                // This constructor generates a random salt of SaltSize bytes.
                salt = rfc2898.Salt;
                hash = rfc2898.GetBytes(HashSize);
            }

            // 2. Prepare combined array and apply format byte: [0x00][Salt][Hash]
            byte[] combinedHash = new byte[SaltSize + HashSize + 1];

            // Byte 0: Format/Version
            combinedHash[0] = 0x00;

            // Copy salt (SaltSize bytes starting at index 1)
            Buffer.BlockCopy(salt, 0, combinedHash, 1, SaltSize);

            // Copy hash (HashSize bytes starting after salt)
            Buffer.BlockCopy(hash, 0, combinedHash, 1 + SaltSize, HashSize);

            // 3. Return as Base64
            return Convert.ToBase64String(combinedHash);
        }

        /// <summary>
        /// Verifies if a clear-text password corresponds to a given Base64 hashed password.
        /// </summary>
        /// <param name="hashedPassword">The Base64 encoded string containing the salt and the reference hash.</param>
        /// <param name="password">The clear-text password to verify.</param>
        /// <returns>True if the password matches the hash; otherwise, false.</returns>
        public static bool VerifyHashedPassword(string hashedPassword, string password)
        {
            // 1 + 24 + 24 = 49 bytes, which Base64 encodes as 68 characters.
            const int countByteHash = SaltSize + HashSize + 1;

            // A null stored hash counts as a mismatch, but a malformed Base64 string makes
            // FromBase64String throw FormatException.
            if (hashedPassword == null)
            {
                return false;
            }

            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            // 1. Decode from Base64
            byte[] combinedHash = Convert.FromBase64String(hashedPassword);

            // Check length and format byte
            if (combinedHash.Length != countByteHash || combinedHash[0] != 0x00)
            {
                // The leading 0x00 is the only accepted format byte; any other value fails
                // verification.
                return false; // Invalid hash format
            }

            // 2. Extract the original Salt
            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(combinedHash, 1, salt, 0, SaltSize);

            // 3. Extract the stored Hash
            byte[] storedHash = new byte[HashSize];
            Buffer.BlockCopy(combinedHash, 1 + SaltSize, storedHash, 0, HashSize);

            // 4. Hash the provided password using the extracted Salt and WorkFactor
            byte[] computedHash;
            // Must reuse the stored salt and the same WorkFactor, or the same password yields
            // different bytes.
            using (var rfc2898 = new Rfc2898DeriveBytes(password, salt, WorkFactor))
            {
                computedHash = rfc2898.GetBytes(HashSize);
            }

            // 5. Compare the computed hash with the stored hash
            return AreHashesEqual(storedHash, computedHash);
        }

        /// <summary>
        /// Compares two byte arrays in a constant time manner to prevent timing attacks.
        /// </summary>
        private static bool AreHashesEqual(byte[] a, byte[] b)
        {
            // Differences are accumulated with XOR/OR so the check takes constant 
            // time regardless of where the first difference occurs.
            int minLength = a.Length < b.Length ? a.Length : b.Length;
            // Nonzero when lengths differ, so arrays of unequal length never compare equal.
            int result = a.Length ^ b.Length; // Also check if lengths are the same

            for (int i = 0; i < minLength; i++)
            {
                // Keeps looping after a mismatch so the time taken does not reveal where the first
                // difference is.
                result |= a[i] ^ b[i];
            }

            return result == 0;
        }
    }
}
