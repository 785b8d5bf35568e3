// Stand-in for UnityServiceClasses, the client of the vendor's update service (last published
// version, download and start of the installer, whether the licence allows this version), compiled
// into ModelLibrary. That service is not here: the installed version is the last one, so no update
// is offered or started, and like every licence server's stand-in it refuses the licence's update period.
using UtilityLibrary;

namespace UnityServiceClasses
{
    public static class UnityMainIdeUtility
    {
        /// <summary>
        /// True when a newer version is published; lastVersion is the last published version,
        /// isUpdated whether it is installed; updateNotAllowed whether the licence's update period
        /// (updateAllow) excludes this version.
        /// </summary>
        public static bool CheckUpdate(ref string lastVersion, bool notify, ref bool isUpdated, string updateAllow, ref bool? updateNotAllowed)
        {
            lastVersion = Software.ReadInstalledVersion();
            isUpdated = true;
            updateNotAllowed = true;
            return false;
        }

        /// <summary>
        /// True when the installer of a newer version was started.
        /// </summary>
        public static bool Update(bool silent, out string lastVersion, out bool isUpdated)
        {
            lastVersion = null;
            isUpdated = false;
            bool? updateNotAllowed = null;
            return CheckUpdate(ref lastVersion, !silent, ref isUpdated, null, ref updateNotAllowed);
        }
    }
}
