using BaseLibNet2020;
using System;
using System.IO;
using System.Reflection;
using System.Resources;

namespace BaseLibNet2020
{
    class BookmarkSet
    {
        private static readonly Assembly nextColor;

        /// <summary>
        /// Both resolve handlers are attached before the embedded assembly is loaded, so lookups
        /// raised during that load already reach them.
        /// </summary>
        static BookmarkSet()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ClosePlugin);
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += SortBookmark;
            Assembly executingAssembly = TemplateInfo.SortBookmark();
            string assemblyResourceName = SortBookmark(executingAssembly);
            nextColor = PcitureInvoker.SortBookmark(assemblyResourceName);
        }

        internal static void SortBookmark()
        {
        }

        /// <summary>
        /// Returns null when the requested name does not match, so the runtime moves on to other
        /// handlers.
        /// </summary>
        private static Assembly SortBookmark(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly = TemplateInfo.SortBookmark();
            string str = SortBookmark(executingAssembly);
            if (ActivatorDictionary.SortBookmark(PathStream.SortBookmark(args), str))
            {
                Stream stream = ClientEditor.SortBookmark(executingAssembly, str);
                byte[] buffer = ConfigEditor.GetOriginalStream(97L, stream);
                return AddinEventArgs.SortBookmark(buffer);
            }
            return null;
        }

        /// <summary>
        /// Keeps only the simple name, the text before the first comma of the full name.
        /// </summary>
        private static string SortBookmark(Assembly assembly)
        {
            string str = assembly.FullName;
            int num = str.IndexOf(',');
            if (num >= 0)
            {
                str = str.Substring(0, num);
            }
            return ToolbarLoader.SortBookmark(str, '&');
        }

        /// <summary>
        /// Hands out the preloaded assembly only when one of its listed names matches the request.
        /// If nothing was preloaded it returns null.
        /// </summary>
        private static Assembly ClosePlugin(object sender, ResolveEventArgs args)
        {
            if (BookmarkSet.nextColor != null)
            {
                string[] array = FormFactory.SortBookmark(BookmarkSet.nextColor);
                int i = 0;
                while (i < (int)TemplateQueue.SortBookmark(array))
                {
                    string b = array[i];
                    if (MenuItemProvider.SortBookmark(b, PathStream.SortBookmark(args)))
                    {
                        Assembly result = BookmarkSet.nextColor;
                        return result;
                    }
                    i++;
                }
                return null;
            }
            return BookmarkSet.nextColor;
        }
    }
}
