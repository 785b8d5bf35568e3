namespace UtilityLibrary.Matematics
{
    /// <summary>Geometric constants of the wizards' builders.</summary>
    public static class FASTGEO
    {
        public const float PIGRECO = (float)System.Math.PI;
    }
}
