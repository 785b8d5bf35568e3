using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ModelLibrary;
using Objects.Template;
using UtilityLibrary.Tipi;

namespace CommonIDEControls
{
    /// <summary>
    /// Combo of the current model's templates whose purpose is in the group of one of Purposes;
    /// reloaded each time it is shown, it reports the template picked through Selected.
    /// </summary>
    public abstract class TemplateComboBase : UserControl
    {
        /// <summary>
        /// The items are the TemplateBase objects themselves, shown by their Name property, so
        /// Selected receives the listed template.
        /// </summary>
        protected readonly ComboBox Combo = new ComboBox { DisplayMemberPath = "Name" };
        private bool _filling;

        protected TemplateComboBase(params PurposeTypeEnum[] purposes)
        {
            // Set before Loaded can fill; subclasses may replace it later.
            Purposes = purposes;
            Content = Combo;
            // On load the earlier pick is kept if it is still listed; the first item is never
            // forced here.
            Loaded += (s, e) => Fill(false);
            Combo.SelectionChanged += (s, e) =>
            {
                // Selections made while filling are not reported.
                if (!_filling && Combo.SelectedItem is TemplateBase t) Selected(t);
            };
        }

        protected PurposeTypeEnum[] Purposes { get; set; }

        protected abstract void Selected(TemplateBase template);

        protected void Fill(bool selectFirst)
        {
            // Read before Clear, which resets the selection.
            TemplateBase current = Combo.SelectedItem as TemplateBase;
            _filling = true;
            Combo.Items.Clear();
            Model model = Model.GetIstance();
            // With no model or no collections, the combo is left empty.
            IEnumerable<TemplateBase> templates = model == null || model.Collections == null ? Enumerable.Empty<TemplateBase>() : model.Collections.Templates.Values;
            foreach (TemplateBase t in templates)
                if (Purposes.Any(p => PurposeTypeManager.SamePurposeTypeGroup(t.PurposeType, p))) Combo.Items.Add(t);
            // The earlier pick is restored while the guard is on, so restoring it raises no
            // Selected.
            if (current != null && Combo.Items.Contains(current)) Combo.SelectedItem = current;
            // The guard is lowered before the first item is picked, so that pick reaches Selected
            // and the owner learns the default.
            _filling = false;
            if (selectFirst && Combo.SelectedItem == null && Combo.Items.Count > 0) Combo.SelectedIndex = 0;
        }
    }

    /// <summary>Section template of beams and columns (frame wizard).</summary>
    public class ComboBeamTemplate : TemplateComboBase
    {
        public class ComboBoxSelectionChangeEventArgs : System.EventArgs
        {
            public TemplateBase NuovoValore;
            public ComboBoxSelectionChangeEventArgs(TemplateBase value) { NuovoValore = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler SectionComboSelectionChange;

        public ComboBeamTemplate() : base(PurposeTypeEnum.Section_Beam_Column_rectangular) { }

        protected override void Selected(TemplateBase template)
        {
            SectionComboSelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(template));
        }
    }

    /// <summary>Slab section template (frame wizard).</summary>
    public class ComboSlabTemplate : TemplateComboBase
    {
        public class ComboBoxSelectionChangeEventArgs : System.EventArgs
        {
            public TemplateBase NuovoValore;
            public ComboBoxSelectionChangeEventArgs(TemplateBase value) { NuovoValore = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler SectionComboSelectionChange;

        public ComboSlabTemplate() : base(PurposeTypeEnum.Section_Slab) { }

        protected override void Selected(TemplateBase template)
        {
            SectionComboSelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(template));
        }
    }

    /// <summary>Material template of the purpose set by SetPurpose (all materials until then).</summary>
    public class ComboMaterials : TemplateComboBase
    {
        public class LoadComboBoxSelectionChangeEventArgs : System.EventArgs
        {
            public TemplateBase NuovoValore;
            public LoadComboBoxSelectionChangeEventArgs(TemplateBase value) { NuovoValore = value; }
        }
        public delegate void LoadComboBoxSelectionChangeEventHandler(object sender, LoadComboBoxSelectionChangeEventArgs e);
        public event LoadComboBoxSelectionChangeEventHandler LoadComboSelectionChange;

        /// <summary>
        /// Starts with the whole Material group until SetPurpose narrows it.
        /// </summary>
        public ComboMaterials() : base(PurposeTypeEnum.Material) { }

        /// <summary>Lists the materials of purpose; selectFirst picks the first at once.</summary>
        public void SetPurpose(PurposeTypeEnum purpose, bool selectFirst)
        {
            // Replaces the whole purpose set; later Loaded refills use it too.
            Purposes = new[] { purpose };
            Fill(selectFirst);
        }

        protected override void Selected(TemplateBase template)
        {
            LoadComboSelectionChange?.Invoke(this, new LoadComboBoxSelectionChangeEventArgs(template));
        }
    }

    /// <summary>Lane load of scheme 1: a distributed (area) load or a vehicle (point loads), told apart by IsAreaLoad.</summary>
    public class ComboLaneLoadsSchema1 : TemplateComboBase
    {
        public class LoadComboBoxSelectionChangeEventArgs : System.EventArgs
        {
            public TemplateBase NuovoValore;
            public bool IsAreaLoad;
            public LoadComboBoxSelectionChangeEventArgs(TemplateBase value, bool isAreaLoad) { NuovoValore = value; IsAreaLoad = isAreaLoad; }
        }
        public delegate void LoadComboBoxSelectionChangeEventHandler(object sender, LoadComboBoxSelectionChangeEventArgs e);
        public event LoadComboBoxSelectionChangeEventHandler LoadComboSelectionChange;

        public ComboLaneLoadsSchema1() : base(PurposeTypeEnum.AreaLoad, PurposeTypeEnum.PointLoad) { }

        protected override void Selected(TemplateBase template)
        {
            // IsAreaLoad is true when the template's purpose is in the AreaLoad group; any other
            // template listed here is a point load.
            LoadComboSelectionChange?.Invoke(this, new LoadComboBoxSelectionChangeEventArgs(template, PurposeTypeManager.SamePurposeTypeGroup(template.PurposeType, PurposeTypeEnum.AreaLoad)));
        }
    }

    /// <summary>Lane load of schemes 2 to 4: a vehicle (point loads).</summary>
    public class ComboLaneLoadsSchema2 : TemplateComboBase
    {
        public class LoadComboBoxSelectionChangeEventArgs : System.EventArgs
        {
            public TemplateBase NuovoValore;
            public LoadComboBoxSelectionChangeEventArgs(TemplateBase value) { NuovoValore = value; }
        }
        public delegate void LoadComboBoxSelectionChangeEventHandler(object sender, LoadComboBoxSelectionChangeEventArgs e);
        public event LoadComboBoxSelectionChangeEventHandler LoadComboSelectionChange;

        public ComboLaneLoadsSchema2() : base(PurposeTypeEnum.PointLoad) { }

        protected override void Selected(TemplateBase template)
        {
            LoadComboSelectionChange?.Invoke(this, new LoadComboBoxSelectionChangeEventArgs(template));
        }
    }

    /// <summary>Lane load of scheme 5: a distributed (crowd) load.</summary>
    public class ComboLaneLoadsSchema5 : TemplateComboBase
    {
        public class LoadComboBoxSelectionChangeEventArgs : System.EventArgs
        {
            public TemplateBase NuovoValore;
            public LoadComboBoxSelectionChangeEventArgs(TemplateBase value) { NuovoValore = value; }
        }
        public delegate void LoadComboBoxSelectionChangeEventHandler(object sender, LoadComboBoxSelectionChangeEventArgs e);
        public event LoadComboBoxSelectionChangeEventHandler LoadComboSelectionChange;

        public ComboLaneLoadsSchema5() : base(PurposeTypeEnum.AreaLoad) { }

        protected override void Selected(TemplateBase template)
        {
            LoadComboSelectionChange?.Invoke(this, new LoadComboBoxSelectionChangeEventArgs(template));
        }
    }
}
