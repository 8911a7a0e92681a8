// Stand-in for the post-effect volume settings (Snapshot Shaders style, plus Frost and WaterPainting) that src reads by type from the global namespace: they hold their values; nothing is drawn.
using UnityEngine;
using UnityEngine.Rendering;

public sealed class BarrelDistortionSettings : VolumeComponent
{
    public ClampedFloatParameter strength = new ClampedFloatParameter(0f, 0f, 1f);
    public ColorParameter backgroundColor = new ColorParameter(Color.black);
}

public sealed class BlurSettings : VolumeComponent
{
    public ClampedIntParameter strength = new ClampedIntParameter(1, 1, 101);
}

public sealed class DrawingSettings : VolumeComponent
{
    public ClampedFloatParameter animCycleTime = new ClampedFloatParameter(0f, 0f, 5f);
    public ClampedFloatParameter strength = new ClampedFloatParameter(0f, 0f, 1f);
    public ClampedFloatParameter tiling = new ClampedFloatParameter(0f, 0f, 50f);
    public ClampedFloatParameter smudge = new ClampedFloatParameter(0f, 0f, 5f);
    public ClampedFloatParameter depthThreshold = new ClampedFloatParameter(0f, 0f, 1.01f);
}

public sealed class GlitchSettings : VolumeComponent
{
    public BoolParameter enabled = new BoolParameter(false);
    public TextureParameter offsetTexture = new TextureParameter(null);
    public ClampedFloatParameter offsetStrength = new ClampedFloatParameter(0f, 0f, 5f);
    public ClampedFloatParameter verticalTiling = new ClampedFloatParameter(0f, 0f, 25f);
}

public sealed class GreyscaleSettings : VolumeComponent
{
    public ClampedFloatParameter strength = new ClampedFloatParameter(0f, 0f, 1f);
}

public sealed class PaintingSettings : VolumeComponent
{
    public ClampedIntParameter kernelSize = new ClampedIntParameter(1, 1, 51);
}

public sealed class ScanlinesSettings : VolumeComponent
{
    public ClampedFloatParameter strength = new ClampedFloatParameter(0f, 0f, 1f);
    public ClampedIntParameter size = new ClampedIntParameter(1, 1, 64);
    public ClampedFloatParameter scrollSpeed = new ClampedFloatParameter(0f, 0f, 10f);
}

public sealed class SepiaToneSettings : VolumeComponent
{
    public ClampedFloatParameter strength = new ClampedFloatParameter(0f, 0f, 1f);
    public ColorParameter color = new ColorParameter(Color.white);
}

public sealed class SobelOutlineSettings : VolumeComponent
{
    public BoolParameter enabled = new BoolParameter(false);
    public ClampedFloatParameter threshold = new ClampedFloatParameter(0f, 0f, 1f);
    public ColorParameter outlineColor = new ColorParameter(Color.black);
    public ColorParameter backgroundColor = new ColorParameter(Color.white);
}

// Plain properties, no parameter wrappers (as FrostVolumeController reads them).
public sealed class FrostSettings : VolumeComponent
{
    public float Vignette { get; set; }
    public float Transparency { get; set; }
}

public sealed class WaterPaintingSetting : VolumeComponent
{
    public bool Enabled { get; set; }
    public float Opacity { get; set; }
    public Color EdgeColor { get; set; }
    public float EdgeContrast { get; set; }
    public Color FillColor { get; set; }
    public float BlurWidth { get; set; }
    public float BlurFrequency { get; set; }
    public float HueShift { get; set; }
    public float Interval { get; set; }
    public int Iteration { get; set; }
    public float OverlayOpacity { get; set; }
}
