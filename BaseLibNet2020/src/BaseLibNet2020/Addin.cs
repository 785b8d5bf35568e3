/*
 * Sets AllowNullInput on a DevExpress combo box repository item to the given DefaultBoolean value.
 */
namespace BaseLibNet2020
{
    internal sealed class Addin
    {
        internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemComboBox p, global::DevExpress.Utils.DefaultBoolean value) => p.AllowNullInput = value;
        protected internal static readonly Addin nextColor;
    }
}
