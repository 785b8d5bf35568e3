using System.Collections.Generic;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace ModelLibrary.Wizard
{
    /// <summary>
    /// Parameters a model wizard builds its model from; the vault and frame wizards keep only
    /// their kind here (their pages hold the rest).
    /// </summary>
    public class WizardBase
    {
        [Serialize("Wizard")] public WizardEnum Wizard { get; set; }

        /// <summary>
        /// Default data of the wizard that makes that kind of model, or null when the kind has
        /// no wizard data of its own (the bridge wizards keep theirs in Model.wizardBridge).
        /// </summary>
        public static WizardBase Create(WizardEnum wizard)
        {
            switch (wizard)
            {
                case WizardEnum.Arch:
                    return new WizardArch { Wizard = wizard };
                case WizardEnum.Dome:
                    return new WizardDome { Wizard = wizard };
                case WizardEnum.BarrelVaults:
                case WizardEnum.CrossVaults:
                case WizardEnum.DomicalVaults:
                case WizardEnum.CloisterVaults:
                case WizardEnum.SpecchioVaults:
                case WizardEnum.Frame:
                    return new WizardBase { Wizard = wizard };
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Data of the bridge wizard: the overall definition and the sequence of elements along the
    /// bridge (abutments, spans, piers), from the left abutment to the right one, and the fill
    /// (WizardBridge.Geometry.cs).
    /// </summary>
    public partial class WizardBridge : WizardSchema
    {
        [SerializeList("DataList", true, false, 0, "Element")] public List<object> DataList { get; set; } = new List<object>();
    }
}
