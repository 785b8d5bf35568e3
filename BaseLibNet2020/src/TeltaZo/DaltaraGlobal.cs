/*
 * Keeps one shared instance in Current along with shared language strings. Init creates the
 * instance only once, but calling the constructor directly replaces Current and runs
 * strings.Initialize again.
 */
using System.Windows.Forms;
using TeltaZo.Resources;
using System.Management;


namespace TeltaZo
{
    public partial class DaltaraGlobal
    {
        // Singleton with public field

        public static DaltaraGlobal Current;
        public DaltaraGlobal() 
        {
            Current = this;
            strings.Initialize();
        }
     
        public static TeltaZo.Resources.LanguageClass strings = new Resources.LanguageClass();

        public static void Init()
        {
            if (Current == null) Current = new DaltaraGlobal();
        }

        public virtual string GoogleApiKey
        {
            get
            {
                // Returns null here; derived classes can override it.
                return null;
            }
        }
    }
}
