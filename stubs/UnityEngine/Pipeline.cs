// Stand-in du moteur Unity (ce n'est pas Unity) : UnityEngine.Rendering et le pipeline URP.
// Les volumes et leurs effets gardent leurs réglages ; rien n'est rendu.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum IndexFormat { UInt16, UInt32 }
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum CullMode { Off, Front, Back }
	public enum AmbientMode { Skybox, Trilight, Flat = 3, Custom = 4 }
	public enum ReflectionProbeMode { Baked, Realtime, Custom }
	public enum ReflectionProbeRefreshMode { OnAwake, EveryFrame, ViaScripting }
	public enum ReflectionProbeTimeSlicingMode { AllFacesAtOnce, IndividualFaces, NoTimeSlicing }
	public enum ReflectionProbeClearFlags { Skybox = 1, SolidColor = 2 }

	// Harmoniques sphériques d'ordre 2 : neuf coefficients par canal.
	public struct SphericalHarmonicsL2
	{
		float[] c;
		/// <summary>
		/// The array is created on first use, so once it exists, copies of this stub struct share
		/// it. Unity's struct is different: each copy holds its own coefficients.
		/// </summary>
		float[] coefs => c ??= new float[27];
		public void AddAmbientLight(Color col) { coefs[0] += col.r; coefs[9] += col.g; coefs[18] += col.b; }
		/// <summary>
		/// Only the first four coefficients of each channel are added here; Unity's version fills
		/// all nine.
		/// </summary>
		public void AddDirectionalLight(Vector3 d, Color col, float k)
		{
			float[] b = { 0.282095f, 0.488603f * d.y, 0.488603f * d.z, 0.488603f * d.x };
			for (int i = 0; i < 4; i++) { coefs[i] += col.r * k * b[i]; coefs[9 + i] += col.g * k * b[i]; coefs[18 + i] += col.b * k * b[i]; }
		}
		public float this[int canal, int coef] { get => coefs[canal * 9 + coef]; set => coefs[canal * 9 + coef] = value; }
		public void Clear() { c = new float[27]; }
	}

	public class RenderPipelineAsset : ScriptableObject { }
	public static class GraphicsSettings
	{
		public static RenderPipelineAsset defaultRenderPipeline = new Universal.UniversalRenderPipelineAsset();
		public static RenderPipelineAsset currentRenderPipeline => defaultRenderPipeline;
	}

	public class VolumeParameter<T>
	{
		public T value;
		public bool overrideState;
		public VolumeParameter() { }
		public VolumeParameter(T v, bool o = false) { value = v; overrideState = o; }
		public void Override(T v) { overrideState = true; value = v; }
	}
	public class FloatParameter : VolumeParameter<float> { public FloatParameter(float v, bool o = false) : base(v, o) { } }
	/// <summary>
	/// The bounds are ignored in this stub; the Universal pipeline clamps the value to them.
	/// </summary>
	public class ClampedFloatParameter : VolumeParameter<float> { public ClampedFloatParameter(float v, float a, float b, bool o = false) : base(v, o) { } }
	public class MinFloatParameter : VolumeParameter<float> { public MinFloatParameter(float v, float a, bool o = false) : base(v, o) { } }
	public class BoolParameter : VolumeParameter<bool> { public BoolParameter(bool v, bool o = false) : base(v, o) { } }
	public class Vector4Parameter : VolumeParameter<Vector4> { public Vector4Parameter(Vector4 v, bool o = false) : base(v, o) { } }

	public class VolumeComponent : ScriptableObject
	{
		public bool active = true;
	}
	public class VolumeProfile : ScriptableObject
	{
		public readonly List<VolumeComponent> components = new List<VolumeComponent>();
		/// <summary>
		/// The argument is ignored, and a second component of the same type is accepted. Unity sets
		/// every parameter's override to the argument and throws on a duplicate type.
		/// </summary>
		public T Add<T>(bool tout = false) where T : VolumeComponent, new()
		{
			T c = new T();
			components.Add(c);
			return c;
		}
	}
	public class Volume : Behaviour
	{
		public bool isGlobal = true;
		public float priority;
		public VolumeProfile profile;
	}
}

namespace UnityEngine.Rendering.Universal
{
	public enum TonemappingMode { None, Neutral, ACES }
	public enum AntialiasingMode { None, FastApproximateAntialiasing, SubpixelMorphologicalAntiAliasing, TemporalAntiAliasing }
	public class TonemappingModeParameter : VolumeParameter<TonemappingMode> { public TonemappingModeParameter(TonemappingMode v, bool o = false) : base(v, o) { } }

	public sealed class Bloom : VolumeComponent
	{
		public MinFloatParameter threshold = new MinFloatParameter(0.9f, 0f);
		public MinFloatParameter intensity = new MinFloatParameter(0f, 0f);
		public ClampedFloatParameter scatter = new ClampedFloatParameter(0.7f, 0f, 1f);
		public BoolParameter highQualityFiltering = new BoolParameter(false);
	}
	public sealed class Tonemapping : VolumeComponent
	{
		public TonemappingModeParameter mode = new TonemappingModeParameter(TonemappingMode.None);
	}
	public sealed class ColorAdjustments : VolumeComponent
	{
		public FloatParameter postExposure = new FloatParameter(0f);
		public ClampedFloatParameter contrast = new ClampedFloatParameter(0f, -100f, 100f);
		public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
	}
	public sealed class WhiteBalance : VolumeComponent
	{
		public ClampedFloatParameter temperature = new ClampedFloatParameter(0f, -100f, 100f);
		public ClampedFloatParameter tint = new ClampedFloatParameter(0f, -100f, 100f);
	}
	public sealed class ShadowsMidtonesHighlights : VolumeComponent
	{
		public Vector4Parameter shadows = new Vector4Parameter(new Vector4(1f, 1f, 1f, 0f));
		public Vector4Parameter highlights = new Vector4Parameter(new Vector4(1f, 1f, 1f, 0f));
	}
	public sealed class Vignette : VolumeComponent
	{
		public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
		public ClampedFloatParameter smoothness = new ClampedFloatParameter(0.2f, 0.01f, 1f);
	}

	public class UniversalRenderPipelineAsset : RenderPipelineAsset
	{
		public float shadowDistance = 50f;
		public int shadowCascadeCount = 1, mainLightShadowmapResolution = 2048, msaaSampleCount = 1;
		public bool supportsHDR = true;
	}
	public class UniversalAdditionalCameraData
	{
		public bool renderPostProcessing, renderShadows = true;
		public AntialiasingMode antialiasing;
	}
	public static class CameraExtensions
	{
		public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera c) => c.donnees_urp;
	}
}

namespace UnityEngine.UIElements
{
	// Le jeu nomme ce bouton sans s'en servir : il dessine son interface lui-même.
	public class Button { }
}

// Nommé par deux scripts, sans membre appelé.
namespace UnityEngine.SceneManagement { public static class SceneManager { } }
