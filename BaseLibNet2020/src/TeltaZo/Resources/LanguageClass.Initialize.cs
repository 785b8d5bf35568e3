namespace TeltaZo.Resources
{
    public partial class LanguageClass
    {
        /// <summary>
        /// Builds every holder again, so their items are the ones defined now.
        /// </summary>
        public void Initialize()
        {
            General = new GeneralClass();
            FormUti = new FormUtiClass();
            Math = new MathClass();
        }
    }
}
