using System;
using System.Collections.Generic;
using Objects.Analyses;
using Objects.Template;
using UtilityLibrary.Tipi;

namespace IDEcontrols.ComboGroups
{
    /// <summary>Group of objects a construction stage acts on: the stage-item templates of the current model.</summary>
    public class ComboGroups : GridComboBase<ComboGroups.ComboItem>
    {
        public class ComboItem
        {
            public int id { get; set; }
            public string Name { get; set; }
            public override string ToString() { return Name; }
        }
        public class SelectionChangedEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public SelectionChangedEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
        public event SelectionChangedEventHandler SelectionChanged;

        protected override IEnumerable<ComboItem> Items()
        {
            if (ModelCollections == null) yield break;
            // Only the templates GetTemplates returns for the stage-item purpose.
            foreach (TemplateBase t in ModelCollections.GetTemplates(PurposeTypeEnum.TemplateStageItems))
                yield return new ComboItem { id = t.Key, Name = t.Name };
        }

        protected override void Selected(ComboItem item)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }
    }

    /// <summary>Material a construction stage assigns: the material templates of the current model.</summary>
    public class ComboMaterials : GridComboBase<ComboMaterials.ComboItem>
    {
        public class ComboItem
        {
            public int id { get; set; }
            public string Name { get; set; }
            public override string ToString() { return Name; }
        }
        public class SelectionChangedEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public SelectionChangedEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
        public event SelectionChangedEventHandler SelectionChanged;

        protected override IEnumerable<ComboItem> Items()
        {
            if (ModelCollections == null) yield break;
            foreach (TemplateBase t in ModelCollections.Templates.Values)
                if (PurposeTypeManager.SamePurposeTypeGroup(t.PurposeType, PurposeTypeEnum.Material))
                    yield return new ComboItem { id = t.Key, Name = t.Name };
        }

        protected override void Selected(ComboItem item)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }
    }
}

namespace IDEcontrols.ParameterItem
{
    /// <summary>Operation of a construction stage.</summary>
    public class ComboStageParameter : GridComboBase<ComboStageParameter.ComboItem>
    {
        public class ComboItem
        {
            public StageOperationEnum Operation { get; set; }
            public override string ToString() { return Operation.ToString(); }
        }
        public class SelectionChangedEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public SelectionChangedEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
        public event SelectionChangedEventHandler SelectionChanged;

        protected override IEnumerable<ComboItem> Items()
        {
            // Enum.GetValues yields the values in ascending order of value, and it includes
            // duplicate values. A new member appears here without any change to this code.
            foreach (StageOperationEnum o in Enum.GetValues(typeof(StageOperationEnum))) yield return new ComboItem { Operation = o };
        }

        protected override void Selected(ComboItem item)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }
    }
}

namespace IDEcontrols.ComboTypeObjects
{
    /// <summary>Type of the objects a construction stage acts on.</summary>
    public class ComboTypeObject : GridComboBase<ComboTypeObject.ComboItem>
    {
        public class ComboItem
        {
            public ElementTypeEnum TypeObject { get; set; }
            /// <summary>
            /// The combo shows the member name as written in the enum.
            /// </summary>
            public override string ToString() { return TypeObject.ToString(); }
        }
        public class SelectionChangedEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public SelectionChangedEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
        public event SelectionChangedEventHandler SelectionChanged;

        protected override IEnumerable<ComboItem> Items()
        {
            // Every ElementTypeEnum value, in ascending order of value, shown by member name.
            foreach (ElementTypeEnum t in Enum.GetValues(typeof(ElementTypeEnum))) yield return new ComboItem { TypeObject = t };
        }

        protected override void Selected(ComboItem item)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }
    }
}
