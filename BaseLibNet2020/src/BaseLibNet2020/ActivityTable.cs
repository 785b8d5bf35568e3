/*
 * Returns the RepositoryItemComboBox settings object behind a DevExpress ComboBoxEdit through its
 * Properties; a null editor throws NullReferenceException.
 */
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class ActivityTable
    {
        internal static global::DevExpress.XtraEditors.Repository.RepositoryItemComboBox SortBookmark(global::DevExpress.XtraEditors.ComboBoxEdit e) => e.Properties;
        protected internal static readonly ActivityTable nextColor;
    }
}
