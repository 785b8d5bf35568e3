/*
 * Returns a DevExpress skin's Colors collection; a null skin throws NullReferenceException.
 */
namespace BaseLibNet2020
{
    internal sealed class ActionList
    {
        internal static global::DevExpress.Skins.SkinColors SortBookmark(global::DevExpress.Skins.Skin skin) => skin.Colors;
        protected internal static readonly ActionList nextColor;
    }
}
