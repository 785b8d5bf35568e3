using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects.Template
{
    /// <summary>
    /// Base of the model's templates (materials, sections, groups, load templates, schemas ...),
    /// kept in Collections.Templates by Key; PurposeType tells what a template is for.
    /// </summary>
    public partial class TemplateBase
    {
        [Browsable(false)] [Serialize("Key")] public int Key { get; set; }
        [Category("General")] [Serialize("Name")] public string Name { get; set; } = "";
        [Category("General")] [Serialize("Description")] public string Description { get; set; } = "";
        [Browsable(false)] [Serialize("PurposeType")] public PurposeTypeEnum PurposeType { get; set; }
        [Category("General")] [Serialize("Color")] public Color Color { get; set; } = Color.LightGray;

        /// <summary>Height of the section a template describes (0 for templates that are not sections).</summary>
        public virtual float GetH() { return 0; }

        /// <summary>Area of the section a template describes (0 for templates that are not sections).</summary>
        public virtual double GetA() { return 0; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Key of a template of the model in use, shown by its name: the property grid offers the
    /// templates of type T and takes no other key.
    /// </summary>
    public class TemplateKeyConverter<T> : Int32Converter where T : TemplateBase
    {
        static IEnumerable<T> Templates => ModelLibrary.Model.GetIstance().Collections.Templates.Values.OfType<T>();

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) => new StandardValuesCollection(Templates.Select(t => t.Key).ToList());

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            T t = value is int key ? Templates.FirstOrDefault(x => x.Key == key) : null;
            return t != null && destinationType == typeof(string) ? t.Name : base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            T t = Templates.FirstOrDefault(x => x.Name == value as string);
            int key = t != null ? t.Key : (int)base.ConvertFrom(context, culture, value);
            if (!Templates.Any(x => x.Key == key))
                throw new ArgumentException("No " + typeof(T).Name + " has key " + key);
            return key;
        }
    }

    /// <summary>
    /// Spring given to the elements the template is assigned to: the quads' own spring, a
    /// truss's law (ModelDesigner.AssignTemplate).
    /// </summary>
    public class SpringTemplate : TemplateBase
    {
        public SpringTemplate()
        {
            PurposeType = PurposeTypeEnum.ELEMENTO_SPRING;
        }

        [Serialize("Spring")] public Spring Spring { get; set; } = new Spring();
    }
}

namespace Objects.Material
{
    using Objects.Template;

    /// <summary>
    /// Base of the material templates.
    /// </summary>
    public class MaterialBase : TemplateBase
    {
        /// <summary>Unit weight.</summary>
        [Serialize("w")] public float w { get; set; }

        /// <summary>Image of the material's texture, in the Textures folder of the session.</summary>
        [Serialize("TextureFileName")] public string TextureFileName { get; set; } = "";

        /// <summary>Texture loaded from TextureFileName for the drawing device (null without one).</summary>
        [Browsable(false)] public Microsoft.Xna.Framework.Graphics.Texture2D Texture { get; set; }

        public int GetKey()
        {
            return Key;
        }
    }

    /// <summary>
    /// Masonry: unit weight w, elastic and shear moduli and strengths along the horizontal (Hor)
    /// and vertical (Ver) directions, sliding cohesion and friction of the joints.
    /// </summary>
    public class MasonryMaterial : MaterialBase
    {
        public MasonryMaterial()
        {
            PurposeType = PurposeTypeEnum.Masonry;
        }

        [Serialize("Ehor")] public double Ehor { get; set; }
        [Serialize("Ever")] public double Ever { get; set; }
        [Serialize("Gc")] public double Gc { get; set; }
        [Serialize("GcVer")] public double GcVer { get; set; }
        [Serialize("Gd")] public double Gd { get; set; }
        [Serialize("Gs")] public double Gs { get; set; }
        [Serialize("GsVer")] public double GsVer { get; set; }
        [Serialize("Gt")] public double Gt { get; set; }
        [Serialize("GtVer")] public double GtVer { get; set; }
        [Serialize("FmHor")] public double FmHor { get; set; }
        [Serialize("FmVer")] public double FmVer { get; set; }
        [Serialize("FtmHor")] public double FtmHor { get; set; }
        [Serialize("FtmVer")] public double FtmVer { get; set; }
        [Serialize("fvk0d")] public double fvk0d { get; set; }
        [Serialize("CohesionSlidingHor")] public double CohesionSlidingHor { get; set; }
        [Serialize("CohesionSlidingVert")] public double CohesionSlidingVert { get; set; }
        [Serialize("FrictionRatioShear")] public double FrictionRatioShear { get; set; }
        [Serialize("FrictionRatioSlidingHor")] public double FrictionRatioSlidingHor { get; set; }
        [Serialize("FrictionRatioSlidingVert")] public double FrictionRatioSlidingVert { get; set; }
    }

    /// <summary>
    /// Steel (tie rods, reinforcement): elastic modulus, yield and ultimate strength.
    /// </summary>
    public class SteelMaterial : MaterialBase
    {
        public SteelMaterial()
        {
            PurposeType = PurposeTypeEnum.Steel;
        }

        [Serialize("E")] public double E { get; set; }
        [Serialize("Fy")] public double Fy { get; set; }
        [Serialize("Fu")] public double Fu { get; set; }
    }

    /// <summary>
    /// Linear elastic material (elastic, concrete, timber): elastic modulus E, Poisson's ratio
    /// Nu and the shear modulus G they give.
    /// </summary>
    public class ElasticMaterial : MaterialBase
    {
        public ElasticMaterial()
        {
            PurposeType = PurposeTypeEnum.Material_Elastic;
        }

        [Serialize("E")] public double E { get; set; }
        [Serialize("Nu")] public double Nu { get; set; }

        public double G => E / (2 * (1 + Nu));
    }

    /// <summary>
    /// Soil: friction angle (degrees), cohesion and Young's modulus E (of a fill's joints);
    /// earth pressure coefficients at rest (Jaky), active and passive (Rankine).
    /// </summary>
    public class GeotecnicalMaterial : MaterialBase
    {
        public GeotecnicalMaterial()
        {
            PurposeType = PurposeTypeEnum.Material_Geotechnical;
        }

        [Serialize("Phi")] public double Phi { get; set; }
        [Serialize("Cohesion")] public double Cohesion { get; set; }
        [Serialize("E")] public double E { get; set; }

        internal double PhiRad => Phi * System.Math.PI / 180;

        public float GetKo() { return (float)(1 - System.Math.Sin(PhiRad)); }
        public float GetKa() { return (float)System.Math.Pow(System.Math.Tan(System.Math.PI / 4 - PhiRad / 2), 2); }
        public float GetKp() { return (float)System.Math.Pow(System.Math.Tan(System.Math.PI / 4 + PhiRad / 2), 2); }
    }

    /// <summary>
    /// Base of the frame section templates: the material of the section, its unconfined part and
    /// its reinforcement.
    /// </summary>
    public class FrameSectionTemplateBase : TemplateBase
    {
        public FrameSectionTemplateBase()
        {
            PurposeType = PurposeTypeEnum.Section;
        }

        [Serialize("MaterialKey")] public int MaterialKey { get; set; } = -1;
        [Serialize("UnconfinedMaterialKey")] public int UnconfinedMaterialKey { get; set; } = -1;
        [Serialize("ReinforcementMaterialKey")] public int ReinforcementMaterialKey { get; set; } = -1;

        public int GetMaterialKey() { return MaterialKey; }
        public int GetUnconfinedMaterialKey() { return UnconfinedMaterialKey < 0 ? MaterialKey : UnconfinedMaterialKey; }
        public int GetReinforcementMaterialKey() { return ReinforcementMaterialKey; }
    }

    /// <summary>
    /// Rectangular section B × H, optionally reinforced.
    /// </summary>
    public class RectangularSectionTemplate : FrameSectionTemplateBase
    {
        [Serialize("B")] public float B { get; set; }
        [Serialize("H")] public float H { get; set; }
        [Serialize("IsReinforced")] public bool IsReinforced { get; set; }

        public override float GetH() { return H; }
        public override double GetA() { return (double)B * H; }
    }

    /// <summary>
    /// Fibre-reinforced composite for strengthening strips: elastic modulus, tensile strength and
    /// thickness of the strip.
    /// </summary>
    public class FiberMaterial : MaterialBase
    {
        public FiberMaterial()
        {
            PurposeType = PurposeTypeEnum.Fiber;
        }

        [Serialize("E")] public double E { get; set; }
        [Serialize("Ft")] public double Ft { get; set; }
        [Serialize("Thickness")] public float Thickness { get; set; }
    }
}

namespace Objects.Template
{
    using Objects.Material;

    /// <summary>
    /// Rectangular section of the beams and columns of a frame structure.
    /// </summary>
    public class BeamColumnTemplate : RectangularSectionTemplate
    {
        public BeamColumnTemplate()
        {
            PurposeType = PurposeTypeEnum.Section_Beam_Column_rectangular;
        }
    }

    /// <summary>
    /// Section of a floor slab: total thickness H of its material (per unit width).
    /// </summary>
    public class SlabCompositeSectionTemplate : FrameSectionTemplateBase
    {
        public SlabCompositeSectionTemplate()
        {
            PurposeType = PurposeTypeEnum.Section_Slab;
        }

        [Serialize("H")] public float H { get; set; }

        public override float GetH() { return H; }
        public override double GetA() { return H; }
    }
}
