/*
 * Empty class whose only member is a parameterless constructor; it holds no state.
 */
using UtilityLibrary;

namespace WindowsHistra.MVC
{
    public class XNApagesCollection
    {
        public XNApagesCollection()
        {
        }
    }
}
