/*
 * Debug window that keeps the Collections it is given and can build a fiber frame section from
 * them. init sets up a section of length 1 at abscissa 0 under a frame parent, and picks a
 * frame-section template whose name is empty. It then resolves the section's macro, confined and
 * steel materials from that template's keys and passes them to discretize. The template dictionary
 * is the only state that init reads, and it is never changed here.
 */
using Objects.Material;
using Objects.Section;
using Objects.Template;
using ResourcesManager;
using System.Windows;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ModelLibrary;

namespace WindowsHistra.WindowDebug
{
    /// <summary>
    /// Interaction logic for WindowFiberFrameSection.xaml
    /// </summary>
    public partial class WindowFiberFrameSection
    {
        /// <summary>
        /// Model collections supplied by the caller; init reads their Templates dictionary, keyed
        /// by the integer keys that the template's Get...MaterialKey methods return.
        /// </summary>
        Collections _Collections;
        public WindowFiberFrameSection(Collections Collections)
        {
            InitializeComponent();
            this.Icon = ImageHelper.Icon;
            _Collections = Collections;
            
        }

        /// <summary>
        /// Builds the section first, then resolves the template, then the materials, because
        /// discretize needs all three together.
        /// </summary>
        private void init()
        {
            FiberFrameSection FiberFrameSection = new FiberFrameSection();
                FiberFrameSection.FrameSectionType = FrameSectionTypeEnum.FiberFrameSection;
                FiberFrameSection.TypeElem = ElementTypeEnum.FiberFrameSection;
                FiberFrameSection.Abscissa = 0.0;
                FiberFrameSection.Length = 1.0;
                // The status entry takes key 0 and points back to the section through its current
                // Key.
                FiberFrameSection.Status.Key = 0;
                FiberFrameSection.Status.ParentKey = FiberFrameSection.Key;
                FiberFrameSection.FrameSectionType = UtilityLibrary.Tipi.FrameSectionTypeEnum.FiberFrameSection;
                FiberFrameSection.ParentKey = 0;
                FiberFrameSection.ParentType = UtilityLibrary.Tipi.ElementTypeEnum.Frame;
                FrameSectionTemplateBase newFrameSectionTemplateBase = null;

                // Every template is scanned, so when several frame-section templates have an empty
                // name, the last one in the dictionary's order is used; the lookups below need at
                // least one to match.
                foreach (TemplateBase t in _Collections.Templates.Values)
                {
                    if (t.Name == "" && t is FrameSectionTemplateBase)
                    {
                        newFrameSectionTemplateBase = t as FrameSectionTemplateBase;
                    }
                }

                // The macro material is read with the indexer and is not guarded by ContainsKey,
                // so its key must already be present in Templates.
                TemplateBase macroMaterialTemplate = _Collections.Templates[newFrameSectionTemplateBase.GetMaterialKey()];
                TemplateBase confinedMaterialTemplate = null;
                TemplateBase steelMaterialTemplate = null;
                // A reinforced rectangular section takes its confined material from the
                // unconfined-material key and its steel from the reinforcement key; each is left
                // null when its key is absent.
                if (newFrameSectionTemplateBase is RectangularSectionTemplate && ((RectangularSectionTemplate)newFrameSectionTemplateBase).IsReinforced == true)
                {
                    if (_Collections.Templates.ContainsKey(newFrameSectionTemplateBase.GetUnconfinedMaterialKey()))
                    {
                        confinedMaterialTemplate = _Collections.Templates[newFrameSectionTemplateBase.GetUnconfinedMaterialKey()];
                    }
                    if (_Collections.Templates.ContainsKey(newFrameSectionTemplateBase.GetReinforcementMaterialKey()))
                    {
                        steelMaterialTemplate = _Collections.Templates[newFrameSectionTemplateBase.GetReinforcementMaterialKey()];
                    }
                }
                else
                {
                    // Any other section uses its single material for both the confined and the
                    // steel roles.
                    if (_Collections.Templates.ContainsKey(newFrameSectionTemplateBase.GetMaterialKey()))
                    {
                        confinedMaterialTemplate = _Collections.Templates[newFrameSectionTemplateBase.GetMaterialKey()];
                        steelMaterialTemplate = confinedMaterialTemplate;
                    }
                }
                // The "as" casts turn a template that is not a MaterialBase into null rather than
                // throwing, so each material passed on may be null.
                MaterialBase macroMaterial = null;
                if (macroMaterialTemplate != null)
                {
                    macroMaterial = macroMaterialTemplate as MaterialBase;
                }
                MaterialBase confinedMaterial = null;
                if (confinedMaterialTemplate != null)
                {
                    confinedMaterial = confinedMaterialTemplate as MaterialBase;
                }
                MaterialBase steelMaterial = null;
                if (steelMaterialTemplate != null)
                {
                    steelMaterial = steelMaterialTemplate as MaterialBase;
                }
                FiberFrameSection.discretize(macroMaterial, confinedMaterial, steelMaterial, 0, newFrameSectionTemplateBase, null);
        }

    }
}
