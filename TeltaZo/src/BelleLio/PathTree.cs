/*
 * Holds one static LanguageClassCommon instance, created no later than its first read.
 */
namespace BelleLio
{
    static class PathTree
    {
        public static TeltaZo.Resources.LanguageClassCommon labels = new TeltaZo.Resources.LanguageClassCommon();
    }
}
