
/*
 * Holds French and English interface texts, grouped into the nested classes General, FormUti and
 * Math, which each LanguageClass instance creates through field initializers. Each nested
 * constructor wraps one dictionary per text in a LocalizedStrings.StringItem and stores it in a
 * private field. The dictionaries are keyed by LocalizedStrings.LANG_FR and LANG_EN. The public
 * properties are typed string but return the StringItem itself, which compiles only through an
 * implicit StringItem-to-string conversion. That conversion runs on every property read, so it
 * picks which language's text comes back at read time, not when the item is built.
 */
namespace TeltaZo.Resources
{
    #region LanguageClass

    public partial class LanguageClass
    {
        #region General

        /// <summary>
        /// Initialized as part of constructing LanguageClass, so every LanguageClass instance owns
        /// a separate GeneralClass with its own StringItem objects; nothing is shared between
        /// instances.
        /// </summary>
        public GeneralClass General = new GeneralClass();
        /// <summary>
        /// Time-unit names, dialog button labels, and error and session messages, each kept as one
        /// StringItem per text.
        /// </summary>
        public class GeneralClass
        {
            private LocalizedStrings.StringItem mYears;
            private LocalizedStrings.StringItem mMonths;
            private LocalizedStrings.StringItem mDays;
            private LocalizedStrings.StringItem mHours;
            private LocalizedStrings.StringItem mMinutes;
            private LocalizedStrings.StringItem mSeconds;
            private LocalizedStrings.StringItem mCancel;
            private LocalizedStrings.StringItem mYes;
            private LocalizedStrings.StringItem mNo;
            private LocalizedStrings.StringItem mErrorGlobal;
            private LocalizedStrings.StringItem mErrorNoScript;
            private LocalizedStrings.StringItem mError;
            private LocalizedStrings.StringItem mToday;
            private LocalizedStrings.StringItem mCookieConfirm;
            private LocalizedStrings.StringItem mSessionExpired;
            private LocalizedStrings.StringItem mWarning;

            #region Constructor

            /// <summary>
            /// Builds every item eagerly. A dictionary collection initializer calls Add, so if
            /// LANG_FR and LANG_EN ever held the same key, Add would throw ArgumentException. That
            /// would abort this constructor and the LanguageClass field initializer that runs it.
            /// </summary>
            public GeneralClass()
            {
                mYears = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Années"},
                    {LocalizedStrings.LANG_EN, "Years"}
                });

                mMonths = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Mois"},
                    {LocalizedStrings.LANG_EN, "Months"}
                });

                mDays = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Jours"},
                    {LocalizedStrings.LANG_EN, "Days"}
                });

                mHours = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Heures"},
                    {LocalizedStrings.LANG_EN, "Hours"}
                });

                // The French and English words are identical, but both keys are still present, so
                // a lookup under either language key finds an entry.
                mMinutes = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Minutes"},
                    {LocalizedStrings.LANG_EN, "Minutes"}
                });

                mSeconds = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Secondes"},
                    {LocalizedStrings.LANG_EN, "Seconds"}
                });


                mCancel = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Annuler"},
                    {LocalizedStrings.LANG_EN, "Cancel"}
                });

                mYes = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Oui"},
                    {LocalizedStrings.LANG_EN, "Yes"}
                });

                mNo = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Non"},
                    {LocalizedStrings.LANG_EN, "No"}
                });


                // A composite format string with a single {0} placeholder for the error detail, so
                // it must go through string.Format with one argument before display. The text
                // contains HTML tags, so it only renders as intended where HTML is interpreted.
                // Because the string is verbatim, backslashes are literal. Any literal brace added
                // later must be doubled, or string.Format throws FormatException.
                mErrorGlobal = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, @"Une erreur est survenue dans le traitement FI-TRACKING ou sa source de données.<br/>Détail de l'erreur : <br/><b>{0}</b>"},
                    {LocalizedStrings.LANG_EN, @"An error occurred in the FI-TRACKING processing or its data source.<br/>Error detail: <br/><b>{0}</b>"}
                });

                mErrorNoScript = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Les scripts doivent être autorisés afin que l'application fonctionne correctement."},
                    {LocalizedStrings.LANG_EN, "Scripts must be enabled to make the application work properly."}
                });

                mError = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Erreur"},
                    {LocalizedStrings.LANG_EN, "Error"}
                });

                mToday = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Aujourd'hui"},
                    {LocalizedStrings.LANG_EN, "Today"}
                });

                // Plain text with no placeholder, returned as stored.
                mCookieConfirm = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Le jeton de session n'étant plus disponible, vous en avez reçu un nouveau avec les mêmes droits et vous pouver poursuivre votre travail."},
                    {LocalizedStrings.LANG_EN, "The session token no longer being available, you have received a new one with the same rights and you can continue your work."}
                });

                // Plain text with no placeholder, returned as stored.
                mSessionExpired = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Votre session a expirée. Pour continuer à utiliser le programme, vous devez fermer cette fenêtre, puis accéder à nouveau à la page de connexion."},
                    {LocalizedStrings.LANG_EN, "Your session has expired. To continue using the program, you must close this window and then return to the login page."}
                });

                mWarning = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Attention"},
                    {LocalizedStrings.LANG_EN, "Warning"}
                });
            }

            #endregion

            /// <summary>
            /// Each getter hands the StringItem to the implicit conversion on every read. If a
            /// caller keeps the returned string, it freezes whatever text the conversion produced
            /// at that moment.
            /// </summary>
            public string Years { get { return mYears;} }
            public string Months { get { return mMonths; } }
            public string Days { get { return mDays; } }
            public string Hours { get { return mHours; } }
            public string Minutes { get { return mMinutes; } }
            public string Seconds { get { return mSeconds; } }

            public string Cancel { get { return mCancel; } }
            public string Yes { get { return mYes; } }
            public string No { get { return mNo; } }

            /// <summary>
            /// Returns the unformatted template with {0} still in it; formatting is left to the
            /// caller.
            /// </summary>
            public string ErrorGlobal { get { return mErrorGlobal; } }
            public string ErrorNoScript{ get { return mErrorNoScript; } }
            public string Error { get { return mError;} }
            public string Today { get { return mToday;} }
            public string CookieConfirm { get { return mCookieConfirm; } }
            public string SessionExpired { get { return mSessionExpired; } }
            public string Warning { get { return mWarning; } }
        }

        #endregion
        #region FormUti

        /// <summary>
        /// Built alongside General when LanguageClass is constructed, with its own independent
        /// items.
        /// </summary>
        public FormUtiClass FormUti = new FormUtiClass();
        public class FormUtiClass
        {
            private LocalizedStrings.StringItem mImageFileFormat;
            private LocalizedStrings.StringItem mImageFileAll;
            private LocalizedStrings.StringItem mFileAll;

            #region Constructor

            /// <summary>
            /// Creates three items; the same duplicate-key rule as in GeneralClass applies to each
            /// dictionary.
            /// </summary>
            public FormUtiClass()
            {
                // The leading dot is part of the stored text in both languages and is returned
                // unchanged.
                mImageFileFormat = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, ".Tout les formats d'image"},
                    {LocalizedStrings.LANG_EN, ".All image formats"}
                });

                mImageFileAll = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Tout (*.*)"},
                    {LocalizedStrings.LANG_EN, "All (*.*)"}
                });

                // Holds the same texts as mImageFileAll but is a separate StringItem built from a
                // separate dictionary, so editing one leaves the other unchanged.
                mFileAll = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Tout (*.*)"},
                    {LocalizedStrings.LANG_EN, "All (*.*)"}
                });
            }

            #endregion


            /// <summary>
            /// Like the General properties, these convert the stored item to string on each read.
            /// </summary>
            public string ImageFileFormat { get { return mImageFileFormat; } }
            public string ImageFileAll { get { return mImageFileAll; } }
            public string FileAll { get { return mFileAll; } }
        }


        #endregion
        #region Math

        /// <summary>
        /// Inside LanguageClass and its nested classes, an unqualified Math resolves to this member
        /// before any namespace type, because member lookup comes first. Code in those scopes that
        /// needs System.Math must write the qualified name.
        /// </summary>
        public MathClass Math= new MathClass();
        public class MathClass
        {
            private LocalizedStrings.StringItem mErrorDeriveAnEquation;
            private LocalizedStrings.StringItem mErrorUnableToDeriveComplexExponents;

            #region Constructor

            /// <summary>
            /// Builds the two message items eagerly on construction.
            /// </summary>
            public MathClass()
            {
                // Plain message text with no format placeholders, returned to callers as is.
                mErrorDeriveAnEquation = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Impossible de dériver une équation à plusieurs inconnues"},
                    {LocalizedStrings.LANG_EN, "Unable to derive an equation with unknowns"}
                });

                mErrorUnableToDeriveComplexExponents = new LocalizedStrings.StringItem(new System.Collections.Generic.Dictionary<string, string>()
                {
                    {LocalizedStrings.LANG_FR, "Impossible de dériver physiquement un exposant complexe"},
                    {LocalizedStrings.LANG_EN, "Unable to physically derive a complex exponent"}
                });
            }

            #endregion

            /// <summary>
            /// Converted to string on each read through the same implicit StringItem conversion as
            /// the other groups.
            /// </summary>
            public string ErrorDeriveAnEquation { get { return mErrorDeriveAnEquation; } }
            public string ErrorUnableToDeriveComplexExponents { get { return mErrorUnableToDeriveComplexExponents; } }
        }


        #endregion
    }

    #endregion
}
