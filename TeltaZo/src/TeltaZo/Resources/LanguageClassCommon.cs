/*
 * Groups six time-unit text items, each kept in a private field and exposed through a read-only
 * property of the nested GeneralClass. Every item is built from a two-entry dictionary whose keys
 * come from BaseLibNet2020.EmulatorFactory.GetString and whose values come from
 * StringUti.DecodeBase64, all called as field initializers. Any exception from those calls
 * therefore surfaces when a GeneralClass is constructed.
 */
using System.Collections.Generic;

namespace TeltaZo.Resources
{
    public class LanguageClassCommon
    {
        public LanguageClassCommon()
        {

        }

        /// <summary>
        /// A new GeneralClass is created with each LanguageClassCommon, so every instance builds
        /// its own set of items.
        /// </summary>
        public GeneralClass General = new GeneralClass();
        public class GeneralClass
        {
            public GeneralClass()
            {

            }

            /// <summary>
            /// Every item uses the same two key numbers. If both GetString calls returned equal
            /// strings, the collection initializer's second Add would throw ArgumentException.
            /// </summary>
            private LocalizedStrings.StringItem mYears = new LocalizedStrings.StringItem(new Dictionary<string, string>() {
            { BaseLibNet2020.EmulatorFactory.GetString(24760), StringUti.DecodeBase64("0YEg") },
            { BaseLibNet2020.EmulatorFactory.GetString(26451), StringUti.DecodeBase64("WyAuLg==") }
            });
            public string Years
            {
                // No caching happens here: each read calls StringItem.ToString again.
                get { return mYears.ToString(); }
            }

            private LocalizedStrings.StringItem mMonths = new LocalizedStrings.StringItem(new Dictionary<string, string>() {
            { BaseLibNet2020.EmulatorFactory.GetString(24760), StringUti.DecodeBase64("LiDQvNC10YHRj9GG0LXQsg==") },
            { BaseLibNet2020.EmulatorFactory.GetString(26451), StringUti.DecodeBase64("LiBdIC4u") }
            });
            public string Months
            {
                get { return mMonths.ToString(); }
            }

            /// <summary>
            /// Days and Hours pass the same literal as their second value, and so do Minutes and
            /// Seconds, yet each item decodes its own copy, so editing one leaves the others
            /// unchanged.
            /// </summary>
            private LocalizedStrings.StringItem mDays = new LocalizedStrings.StringItem(new Dictionary<string, string>() {
            { BaseLibNet2020.EmulatorFactory.GetString(24760), StringUti.DecodeBase64("LiDQtNC90LXQuSA=") },
            { BaseLibNet2020.EmulatorFactory.GetString(26451), StringUti.DecodeBase64("LiBdIC4ufi4ufi4ufi4u") }
            });
            public string Days
            {
                get { return mDays.ToString(); }
            }

            private LocalizedStrings.StringItem mHours = new LocalizedStrings.StringItem(new Dictionary<string, string>() {
            { BaseLibNet2020.EmulatorFactory.GetString(24760), StringUti.DecodeBase64("LiDRh9Cw0YHQsAA=") },
            { BaseLibNet2020.EmulatorFactory.GetString(26451), StringUti.DecodeBase64("LiBdIC4ufi4ufi4ufi4u") }
            });
            public string Hours
            {
                get { return mHours.ToString(); }
            }

            private LocalizedStrings.StringItem mMinutes = new LocalizedStrings.StringItem(new Dictionary<string, string>() {
            { BaseLibNet2020.EmulatorFactory.GetString(24760), StringUti.DecodeBase64("LiDQvNC40L3Rg9GC") },
            { BaseLibNet2020.EmulatorFactory.GetString(26451), StringUti.DecodeBase64("LiBdIC4ufi4ufi4u") }
            });
            public string Minutes
            {
                get { return mMinutes.ToString(); }
            }

            private LocalizedStrings.StringItem mSeconds = new LocalizedStrings.StringItem(new Dictionary<string, string>() {
            { BaseLibNet2020.EmulatorFactory.GetString(24760), StringUti.DecodeBase64("LiDRgdC10LrRg9C90LQ=") },
            { BaseLibNet2020.EmulatorFactory.GetString(26451), StringUti.DecodeBase64("LiBdIC4ufi4ufi4u") }
            });
            public string Seconds
            {
                get { return mSeconds.ToString(); }
            }
        }
    }
}
