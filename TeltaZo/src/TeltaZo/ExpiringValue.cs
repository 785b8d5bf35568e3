/*
 * Holds a value that lapses once a time span has passed since it was last touched, and reports a
 * designated invalid value after that. Each set and each KeepLive call moves the last-access time
 * forward, and so does each successful read when keep-alive is enabled. A read after expiry
 * disposes the held value if it is IDisposable and swaps in the invalid value.
 */
using System;

namespace TeltaZo
{
    // Value piu una data di scadenza
    public class ExpiringValue<T>
    {
        private T invalidValue; // Valore che corrisponde all'invalido

        private T currentValue;

        private DateTime lastAccess;

        private TimeSpan expiration;

        private bool keepAlive;

        public ExpiringValue(
            T nullValue = default(T),
            TimeSpan expiringTime = default(TimeSpan),
            bool autoKeepAlive = true)
        {
            // A zero span, including an omitted argument, becomes ten seconds.
            if (expiringTime == default(TimeSpan))
                expiringTime = TimeSpan.FromSeconds(10);
            currentValue = value;
            invalidValue = nullValue;
            expiration = expiringTime;
            keepAlive = autoKeepAlive;
            // Starting at DateTime.MinValue makes the value count as expired until it is set or
            // KeepLive is called.
            lastAccess = DateTime.MinValue;
        }

        public ExpiringValue(
            T value,
            T nullValue,
            TimeSpan expiringTime = default(TimeSpan),
            bool autoKeepAlive = true)
        {
            if (expiringTime == default(TimeSpan))
                expiringTime = TimeSpan.FromSeconds(10);
            currentValue = value;
            invalidValue = nullValue;
            expiration = expiringTime;
            keepAlive = autoKeepAlive;
            lastAccess = DateTime.Now;
        }

        public bool IsNull()
        {
            return !isValid;
        }

        /// <summary>
        /// With the default ten seconds, a value last touched at time t stays valid through t+10s
        /// inclusive.
        /// </summary>
        public bool isValid => lastAccess + expiration >= DateTime.Now;

        public void KeepLive()
        {
            lastAccess = DateTime.Now;
        }

        public void ForceExpire()
        {
            ReleaseValue();
            lastAccess = DateTime.MinValue;
        }

        private void ReleaseValue()
        {
            // The invalid value itself is never disposed, since it is handed back again on later
            // expired reads.
            if (currentValue != null && !currentValue.Equals(invalidValue))
                (currentValue as IDisposable)?.Dispose();
            currentValue = invalidValue;
        }

        public T value
        {
            get
            {
                if (!isValid)
                {
                    ReleaseValue();
                    return invalidValue;
                }

                if (keepAlive)
                    KeepLive();
                return currentValue;
            }
            set
            {
                KeepLive();
                currentValue = value;
            }
        }

        public static implicit operator T(ExpiringValue<T> ev)
        {
            return ev.value;
        }
    }
}
