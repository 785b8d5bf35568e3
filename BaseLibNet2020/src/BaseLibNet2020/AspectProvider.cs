/*
 * Stores a report text, an icon key and a short-menu flag given to the constructor; the text and
 * key are read-only afterwards, while the flag can be changed, its setter assigning only when the
 * new value differs.
 */
namespace BaseLibNet2020
{
    internal class AspectProvider
    {
        private string _ReportText;
        private string _IconKey;
        private bool _ShortMenu;

        public AspectProvider(string reportText, string iconKey, bool shortMenu)
        {
            this._ReportText = reportText;
            this._IconKey = iconKey;
            this._ShortMenu = shortMenu;
        }

        public string ReportText => this._ReportText;

        public string IconKey => this._IconKey;

        public bool ShortMenu
        {
            get
            {
                return this._ShortMenu;
            }

            set
            {
                if (this._ShortMenu != value)
                    this._ShortMenu = value;
            }
        }
    }
}
