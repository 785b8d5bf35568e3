using System.Collections.Generic;

namespace IDEcontrols.Template
{
    /// <summary>
    /// The detail editors of elements and templates (property grids hosted in WPF) made so far; the
    /// window that showed them releases their Windows Forms hosts with Dispose when it closes.
    /// </summary>
    public static class ElementDetailUImanager
    {
        private static readonly List<UserControlEditTemplate> _editors = new List<UserControlEditTemplate>();

        internal static void Add(UserControlEditTemplate editor)
        {
            _editors.Add(editor);
        }

        // False when the editor was released already.
        internal static bool Remove(UserControlEditTemplate editor)
        {
            return _editors.Remove(editor);
        }

        public static void Dispose()
        {
            foreach (UserControlEditTemplate editor in _editors.ToArray())
                editor.Dispose();
        }
    }
}
