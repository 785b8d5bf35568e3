using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using ModelLibrary;
using Objects.Loads;
using Objects.Material;
using Objects.Template;
using UtilityLibrary.Tipi;

namespace IDEcontrolsLibrary
{
    /// <summary>
    /// Template work of the template editors and wizards: independent copies of a template list,
    /// saving templates to the session folder, default bridge load schemas, new templates of an
    /// editor's purpose (no WPF here).
    /// </summary>
    public class EditTemplateUtility
    {
        /// <summary>Name of the file SaveTemplates writes in the session folder for purpose.</summary>
        public static string TemplatesFileName(PurposeTypeEnum purpose)
        {
            return "Templates" + (purpose == PurposeTypeEnum.None ? "" : "_" + purpose) + ".xml";
        }

        /// <summary>A deep copy: editing the copy leaves the source templates as they are.</summary>
        public SortedList<int, TemplateBase> CopyFrom(SortedList<int, TemplateBase> source)
        {
            SortedList<int, TemplateBase> copy = new SortedList<int, TemplateBase>();
            foreach (KeyValuePair<int, TemplateBase> item in source)
                copy.Add(item.Key, (TemplateBase)Copy(item.Value));
            return copy;
        }

        /// <summary>
        /// Writes the templates of purpose (all of them for None, and for AnalysisSolution: all
        /// that the analyses of the new model use) to the session folder, in the model file
        /// format, as TemplatesFileName(purpose).
        /// </summary>
        public void SaveTemplates(string pathSessionDir, SortedList<int, TemplateBase> templates, PurposeTypeEnum purpose)
        {
            Model holder = new Model(WizardEnum.WizardOpen, false);
            foreach (KeyValuePair<int, TemplateBase> item in templates)
                if (purpose == PurposeTypeEnum.None || purpose == PurposeTypeEnum.AnalysisSolution || PurposeTypeManager.SamePurposeTypeGroup(item.Value.PurposeType, purpose))
                    holder.Collections.Templates.Add(item.Key, item.Value);
            Directory.CreateDirectory(pathSessionDir);
            ModelFile.Write(holder, Path.Combine(pathSessionDir, TemplatesFileName(purpose)));
        }

        /// <summary>
        /// Adds the default bridge load schemas when templates has none: the five traffic
        /// schemes, or a single scheme when withTraffic is false. Each takes the traffic actions
        /// at full value and has a load position every mesh size along (Nl) the bridge of the
        /// bridge wizard, from its start to its end.
        /// </summary>
        public void SetDefaultSchemaTemplate(ref SortedList<int, TemplateBase> templates, bool withTraffic)
        {
            if (templates.Values.Any(t => t is Schema)) return;
            int count = withTraffic ? 5 : 1;
            float length = Model.wizardBridge.getLenghtBridge(), step = Model.wizardBridge.GetBridgeDefinition()?.Nl ?? 0;
            int positions = step > 0 ? (int)Math.Ceiling(length / step - 1e-4) + 1 : 1;
            for (int i = 1; i <= count; i++)
            {
                int key = templates.Count == 0 ? 1 : templates.Keys.Max() + 1;
                templates.Add(key, new Schema { Key = key, Name = "Schema " + i, NumPositionsDefined = positions });
            }
        }

        /// <summary>Adds the default load schemas (with traffic) and saves them to the session folder.</summary>
        public void SetDefaultSchemaTemplate(SortedList<int, TemplateBase> templates, string pathSessionDir)
        {
            SetDefaultSchemaTemplate(ref templates, true);
            SaveTemplates(pathSessionDir, templates, PurposeTypeEnum.Schema);
        }

        /// <summary>
        /// The purposes of the templates the editor of purpose makes: the kinds of load for the
        /// load templates (the user picks one), that of the material or function class the editor
        /// is for (masonry, steel, concrete, fibre materials, dynamic load functions), else purpose.
        /// </summary>
        public static PurposeTypeEnum[] NewPurposes(PurposeTypeEnum purpose)
        {
            switch (purpose)
            {
                case PurposeTypeEnum.Load: return new[] { PurposeTypeEnum.AreaLoad, PurposeTypeEnum.LineLoad, PurposeTypeEnum.PointLoad, PurposeTypeEnum.VaultLoad };
                case PurposeTypeEnum.Material_Masonry: return new[] { PurposeTypeEnum.Masonry };
                case PurposeTypeEnum.Material_Steel: return new[] { PurposeTypeEnum.Steel };
                case PurposeTypeEnum.Material_Concrete: return new[] { PurposeTypeEnum.Concrete };
                case PurposeTypeEnum.Element_FiberSection: return new[] { PurposeTypeEnum.Fiber };
                case PurposeTypeEnum.LoadDynamicFunction_Special: return new[] { PurposeTypeEnum.Adaptic_Dynamic_Load_Function };
                default: return new[] { purpose };
            }
        }

        /// <summary>
        /// True when the editor of purpose lists a template of purpose template: one its Add makes
        /// (NewPurposes) or, in the editor of a group (a purpose with no '_': Material, Section,
        /// Load ...), one of the group.
        /// </summary>
        public static bool Lists(PurposeTypeEnum purpose, PurposeTypeEnum template)
        {
            return NewPurposes(purpose).Contains(template) || !purpose.ToString().Contains("_") && PurposeTypeManager.SamePurposeTypeGroup(template, purpose);
        }

        /// <summary>
        /// Adds a new template of purpose (one of NewPurposes) under a free key, named after its
        /// purpose and key: of the class whose constructor sets that purpose (LoadTemplate for the
        /// kinds of load); an elastic material for the other materials (concrete, timber ...), a
        /// plain template else.
        /// </summary>
        public TemplateBase AddNewTemplate(SortedList<int, TemplateBase> templates, PurposeTypeEnum purpose)
        {
            TemplateBase t = new TemplateBase[] { new SpringTemplate(), new MasonryMaterial(), new SteelMaterial(), new GeotecnicalMaterial(), new FiberMaterial(), new LoadDynamicFunction(), new Schema() }
                .FirstOrDefault(c => c.PurposeType == purpose);
            if (t == null)
                t = NewPurposes(PurposeTypeEnum.Load).Contains(purpose) ? new LoadTemplate()
                    : purpose == PurposeTypeEnum.Concrete || purpose.ToString().StartsWith("Material") ? new ElasticMaterial() : new TemplateBase();
            t.PurposeType = purpose;
            t.Key = templates.Count == 0 ? 1 : templates.Keys.Max() + 1;
            t.Name = purpose + " " + t.Key;
            templates.Add(t.Key, t);
            return t;
        }

        private static object Copy(object value)
        {
            if (value == null) return null;
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is DataTable table) return table.Copy();
            if (value is Array array)
            {
                Array a = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) a.SetValue(Copy(array.GetValue(i)), i);
                return a;
            }
            object copy = Activator.CreateInstance(type, true);
            if (value is IDictionary dictionary)
            {
                foreach (DictionaryEntry e in dictionary) ((IDictionary)copy).Add(Copy(e.Key), Copy(e.Value));
                return copy;
            }
            if (value is IList list)
            {
                foreach (object e in list) ((IList)copy).Add(Copy(e));
                return copy;
            }
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(copy, Copy(p.GetValue(value)));
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!f.IsInitOnly) f.SetValue(copy, Copy(f.GetValue(value)));
            return copy;
        }
    }
}
