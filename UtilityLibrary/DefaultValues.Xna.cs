using Microsoft.Xna.Framework;

namespace UtilityLibrary
{
    /// <summary>One step of the colour map: the colour at Value, a fraction (0 to 1) of the map range.</summary>
    public class ColorMapItem
    {
        public Color Color;
        public float Value;
    }

    /// <summary>Settings of one of the three directional lights of the 3D view.</summary>
    public class DirectionalLightSettings
    {
        public bool Enabled;
        public Vector3 Direction;
        public Vector3 DiffuseColor;
        public Vector3 SpecularColor;
    }

    public static partial class DefaultValues
    {
        public static Color BackgroundColor = Color.White;
        public static Vector3 GlobalAmbientLightColor = new Vector3(0.4f);
        public static Vector3 GlobalDiffuseColor = new Vector3(0.8f);
        public static Vector3 GlobalEmissiveColor = new Vector3(0f);

        public static DirectionalLightSettings DirectionalLight0 = new DirectionalLightSettings { Enabled = true, Direction = new Vector3(-0.5f, -1f, -0.5f), DiffuseColor = new Vector3(0.8f), SpecularColor = new Vector3(0.2f) };
        public static DirectionalLightSettings DirectionalLight1 = new DirectionalLightSettings { Enabled = true, Direction = new Vector3(0.5f, -0.5f, 0.5f), DiffuseColor = new Vector3(0.4f), SpecularColor = new Vector3(0f) };
        public static DirectionalLightSettings DirectionalLight2 = new DirectionalLightSettings { Enabled = false, Direction = new Vector3(0f, 1f, 0f), DiffuseColor = new Vector3(0.2f), SpecularColor = new Vector3(0f) };

        /// <summary>The nine steps of the colour map, from blue at the minimum to red at the maximum.</summary>
        public static ColorMapItem[] ColorMap =
        {
            new ColorMapItem { Color = new Color(0, 0, 143), Value = 0f },
            new ColorMapItem { Color = new Color(0, 0, 255), Value = 0.125f },
            new ColorMapItem { Color = new Color(0, 127, 255), Value = 0.25f },
            new ColorMapItem { Color = new Color(0, 255, 255), Value = 0.375f },
            new ColorMapItem { Color = new Color(127, 255, 127), Value = 0.5f },
            new ColorMapItem { Color = new Color(255, 255, 0), Value = 0.625f },
            new ColorMapItem { Color = new Color(255, 127, 0), Value = 0.75f },
            new ColorMapItem { Color = new Color(255, 0, 0), Value = 0.875f },
            new ColorMapItem { Color = new Color(127, 0, 0), Value = 1f }
        };
    }
}
