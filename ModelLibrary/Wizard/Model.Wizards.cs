namespace ModelLibrary
{
    public partial class Model
    {
        /// <summary>
        /// Data of the framed structure wizard in use.
        /// </summary>
        public static Wizard.Frame.WizardFrame wizardFrame = new Wizard.Frame.WizardFrame();
    }
}
