/*
 * Pushes the selected quality's fog values, atlas values, lighting keyword, colors and textures
 * into global shader state, and caps Shader.globalMaximumLOD at that quality. Because it runs in
 * edit mode, OnValidate reapplies everything after each inspector change. Awake stores the
 * instance that the static ChangeQuality relies on.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ShaderGlobalVariableSetter : MultiQuality
{
    public static ShaderGlobalVariableSetter instance = null;

    [System.Serializable]
    public class GraphicSettings
    {
        public Quality quality;

        [Range(0f, 0.5f)] public float fogValue;

        [Range(0f, 1f)] public float fogClamp;

        [Range(0f, 0.02f)] public float fogHeight;

        [Range(0f, 500f)] public float fogStop;

        public string fogColorBottom;
        public Color color1;
        public string fogColorTop;
        public Color color2;

        public string CubemapRef;
        public Cubemap Cubemap;

        public string TextureRef;
        public Texture Texture;
    }

    public GraphicSettings[] availableQualities;

    [Range(1, 100)]public int _TileCount;
    public int _TileSize;
    public int _TilemapDimension;
    public float _LightMapExposure;
    public bool _Lighting;

    GraphicSettings currentQuality;
    /// <summary>
    /// Shader LOD cap used when no quality entry is selected.
    /// </summary>
    const int defaultQuality = 500;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        Refresh();
        SetShaderQuality();
    }

	/// <summary>
	/// An out-of-range index keeps whatever currentQuality held before; only a null entry falls
	/// back to defaultQuality.
	/// </summary>
	void SetShaderQuality()
	{
		if (selectedQualityNo >= 0 && selectedQualityNo < availableQualities.Length)
		{
			currentQuality = availableQualities[selectedQualityNo];
		}

		if (currentQuality != null)
		{
			Shader.globalMaximumLOD = (int)currentQuality.quality;
		}
		else
		{
			Shader.globalMaximumLOD = defaultQuality;
		}
	}

    /// <summary>
    /// value must be a valid index into availableQualities, as it is used without a range check.
    /// </summary>
    public void SetShaderQuality(int value)
    {
		currentQuality = availableQualities[value];

		if (currentQuality != null)
		{
			Shader.globalMaximumLOD = (int)currentQuality.quality;
		}
		else
		{
			Shader.globalMaximumLOD = defaultQuality;
		}
    }

    public void RestoreQuality()
    {
        SetShaderQuality(selectedQualityNo);
    }

    void Refresh()
    {
        SetShaderQuality();

        // Returns after setting the LOD cap when the index is past the end or the entry is null,
        // so the other globals keep their earlier values.
        if (selectedQualityNo >= availableQualities.Length)
            return;

        GraphicSettings current = availableQualities[selectedQualityNo];
        if (current == null)
            return;

        // Each vector packs four values read as x, y, z, w; the integer atlas fields become
        // floats.
        Shader.SetGlobalVector("_FogVector", new Vector4(current.fogValue, current.fogClamp, current.fogHeight, current.fogStop));
        Shader.SetGlobalVector("_AtlasVector", new Vector4(_TileCount, _TileSize, _TilemapDimension, _LightMapExposure));

        if (_Lighting)
        {
            Shader.EnableKeyword("_LIGHTING_ON");
        }
        else
        {
            Shader.DisableKeyword("_LIGHTING_ON");
        }

        // Color and texture targets are shader property names given as strings in each entry.
        Shader.SetGlobalColor(current.fogColorBottom, current.color1);
        Shader.SetGlobalColor(current.fogColorTop, current.color2);

        Shader.SetGlobalTexture(current.CubemapRef, current.Cubemap);
        Shader.SetGlobalTexture(current.TextureRef, current.Texture);
    }
    void OnValidate()
    {
        Refresh();
    }

    /// <summary>
    /// Steps to the next quality and wraps, so with three entries index 2 goes to 0; needs instance
    /// set by Awake and at least one entry.
    /// </summary>
    internal static void ChangeQuality()
    {
        instance.selectedQualityNo = (instance.selectedQualityNo + 1) % instance.availableQualities.Length;
        instance.Refresh();
    }
}
