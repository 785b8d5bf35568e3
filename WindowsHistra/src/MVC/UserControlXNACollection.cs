/*
 * Keeps user control models in a list sorted by integer key and hands out the next key to use.
 */
using System.Collections.Generic;
using System.Linq;

using IDEcontrols;

namespace WindowsHistra.MVC
{
    public class UserControlXNACollection
    {
        private int _key;
        private SortedList<int, userControlModel> _XNAcontrols;

        public UserControlXNACollection() { _XNAcontrols = new SortedList<int,userControlModel>(); }

        public SortedList<int, userControlModel> XNAcontrols
        {
            get { return _XNAcontrols; }
            set { _XNAcontrols = value; }
        }

        public int getNewKey()
        {
            // The new key is one above the largest key in use. For example, keys {1, 4} give 5, so
            // gaps are not reused. An empty list gives 1.
            if (_XNAcontrols.Count > 0)
                return _XNAcontrols.Keys.Max() + 1;

            return 1;
        }


    }
}
