/*
 * Adds a value to a shared double or int without a lock, using a compare-and-swap retry loop that
 * backs off with SpinWait between failed attempts.
 */
using System;
using System.Threading;

namespace TeltaZo
{
    public static class ParallelUti
    {
        public static void Add(ref double location, double value)
        {
            double currentValue = location;
            SpinWait spin = new SpinWait();

            while (true)
            {
                double newValue = currentValue + value;
                double originalValue = Interlocked.CompareExchange(ref location, newValue, currentValue);

                // Compares bit patterns instead of doubles, because NaN never equals itself and
                // the loop would otherwise keep retrying once location holds NaN.
                if (BitConverter.DoubleToInt64Bits(originalValue) == BitConverter.DoubleToInt64Bits(currentValue))
                {
                    break;
                }

                // Another thread changed location after it was read, so the next attempt starts
                // from the value now stored. Example: 1.5 was read, another thread stored 2.0, and
                // the next try writes 2.0 + value.
                currentValue = originalValue;
                spin.SpinOnce();
            }

        }

        public static void Add(ref int location, int value)
        {
            int currentValue = location;
            SpinWait spin = new SpinWait();

            while (true)
            {
                int newValue = currentValue + value;
                int originalValue = Interlocked.CompareExchange(ref location, newValue, currentValue);

                if (originalValue == currentValue)
                {
                    break;
                }

                currentValue = originalValue;
                spin.SpinOnce();
            }
        }
    }

}
