using Google.Cloud.Translation.V2;

namespace WindowsHistra.Language
{
    /// <summary>
    /// Translates the texts of the language dictionaries through Google Cloud Translation; the
    /// client takes its credentials from the environment (GOOGLE_APPLICATION_CREDENTIALS).
    /// </summary>
    public class Translator
    {
        public string Translate(string text, string sourceLanguage, string targetLanguage)
        {
            using (TranslationClient client = TranslationClient.Create())
            {
                return client.TranslateText(text, targetLanguage, sourceLanguage).TranslatedText;
            }
        }
    }
}
