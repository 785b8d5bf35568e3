/*
 * Copies or renames a registry subkey under a given parent by duplicating its whole tree.
 * RenameSubKey calls CopyKey, which opens the source read-only, creates the destination and passes
 * both to RecurseCopyKey. RecurseCopyKey copies every value and then descends into each child key
 * depth first. The rename deletes the source tree only after the copy has returned true.
 */
using System.Security.AccessControl;
using Microsoft.Win32;


namespace BaseLibNet2020
{
    internal class RegistryUtilities
    {
        public RegistryUtilities()
        {
        }

        /// <summary>
        /// When the source subkey is missing this returns false and changes nothing. The old tree
        /// is deleted only after the copy, so an exception thrown while copying leaves the original
        /// key in place.
        /// </summary>
        public bool RenameSubKey(RegistryKey parentKey, string subKeyName, string newSubKeyName)
        {
            bool copied;

            copied = CopyKey(parentKey, subKeyName, newSubKeyName);

            if (!copied)
            {
                return false;
            }

            parentKey.DeleteSubKeyTree(subKeyName);

            return true;
        }

        public bool CopyKey(RegistryKey parentKey, string subKeyName, string newSubKeyName)
        {
            RegistryKey destinationKey;
            RegistryKey sourceKey;

                sourceKey = parentKey.OpenSubKey(subKeyName, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ReadKey);

                if (sourceKey == null)
                {
                    return false;
                }

                // CreateSubKey opens the key if it already exists, so copying onto an existing
                // name merges into it and overwrites values that have the same name.
                destinationKey = parentKey.CreateSubKey(newSubKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);

                RecurseCopyKey(sourceKey, destinationKey);

                return true;
        }


        private void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            int index;
            string[] names;
            object value;
            RegistryValueKind valueKind;

            names = sourceKey.GetValueNames();

            for (index = 0; index < names.Length; index += 1)
            {
                string ss;

                ss = names[index];
                // DoNotExpandEnvironmentNames keeps expandable-string text raw, so %VAR%
                // references survive the copy together with the kind read on the next line.
                value = sourceKey.GetValue(ss, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                valueKind = sourceKey.GetValueKind(ss);

                destinationKey.SetValue(ss, value, valueKind);
            }

            names = sourceKey.GetSubKeyNames();

            for (index = 0; index < names.Length; index += 1)
            {
                string ss;
                RegistryKey sourceSubKey;
                RegistryKey destinationSubKey;

                ss = names[index];

                sourceSubKey = sourceKey.OpenSubKey(ss, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ReadKey);

                destinationSubKey = destinationKey.CreateSubKey(ss, RegistryKeyPermissionCheck.ReadWriteSubTree);

                RecurseCopyKey(sourceSubKey, destinationSubKey);
            }
        }
    }
}
