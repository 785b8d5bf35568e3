using ModelLibrary;
using Objects.Object;

namespace ModelManagement.GeometryElementsOperations
{
    /// <summary>
    /// Vaults added to the model by the wizards, to be meshed with their own mesh sizes.
    /// </summary>
    public static class BarrelVaultOperations
    {
        /// <summary>
        /// All five vault kinds are added on the Vault layer; only the target collection differs.
        /// </summary>
        public static void AddInCollection(ref Collections collections, BarrelVault vault)
        {
            GeometryOperations.Add(collections.BarrelVaults, collections, vault, LayerSetting.Vault);
        }
    }

    public static class CrossVaultOperations
    {
        public static void AddInCollection(ref Collections collections, CrossVault vault)
        {
            GeometryOperations.Add(collections.CrossVaults, collections, vault, LayerSetting.Vault);
        }
    }

    public static class CloisterVaultOperations
    {
        public static void AddInCollection(ref Collections collections, CloisterVault vault)
        {
            GeometryOperations.Add(collections.CloisterVaults, collections, vault, LayerSetting.Vault);
        }
    }

    public static class SpecchioVaultOperations
    {
        public static void AddInCollection(ref Collections collections, SpecchioVault vault)
        {
            GeometryOperations.Add(collections.SpecchioVaults, collections, vault, LayerSetting.Vault);
        }
    }

    public static class DomicalVaultOperations
    {
        public static void AddInCollection(ref Collections collections, DomicalVault vault)
        {
            GeometryOperations.Add(collections.DomicalVaults, collections, vault, LayerSetting.Vault);
        }
    }
}
