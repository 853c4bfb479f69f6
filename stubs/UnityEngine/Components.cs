// Stand-in for the engine's built-in components: Camera, Canvas, renderers, Animator,
// ParticleSystem and audio. They hold the state the game sets and reads back; nothing is drawn
// or played.
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				return World.Objects.Where(go => !go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
					.Select(go => go.GetComponent<Camera>())
					.FirstOrDefault(c => c != null && c.enabled);
			}
		}
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
		public RenderMode renderMode;
		public string sortingLayerName = "Default";
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material = new Material();
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate,
		CullUpdateTransforms,
		CullCompletely
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	/// <summary>Plays its state by the stand-in clock: one pass of a state takes a second at speed 1.</summary>
	public sealed class Animator : Behaviour
	{
		public float speed = 1f;
		public AnimatorCullingMode cullingMode;
		public RuntimeAnimatorController runtimeAnimatorController;
		public string lastTrigger;
		float playedFrom;

		public void SetTrigger(string name)
		{
			lastTrigger = name;
		}

		public void PlayInFixedTime(string stateName)
		{
			// The state name is ignored and the clock restarts for any state; normalizedTime is
			// then seconds since this call times speed, where Unity measures it in lengths of the
			// state's clip.
			playedFrom = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = (Time.time - playedFrom) * speed };
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float playbackSpeed = 1f;
		public Color startColor = Color.white;
		public float gravityModifier;
		public int maxParticles = 1000;
		public ShapeModule shape = new ShapeModule();
		public ForceOverLifetimeModule forceOverLifetime = new ForceOverLifetimeModule();
		public SizeOverLifetimeModule sizeOverLifetime = new SizeOverLifetimeModule();
		public ColorOverLifetimeModule colorOverLifetime = new ColorOverLifetimeModule();

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public class ShapeModule
		{
			public float angle;
			public float radius;
		}

		public class ForceOverLifetimeModule
		{
			public bool randomized;
			public MinMaxCurve x;
			public MinMaxCurve y;
			public MinMaxCurve z;
		}

		public class SizeOverLifetimeModule
		{
			public MinMaxCurve size;
			public MinMaxCurve x;
			public MinMaxCurve y;
			public MinMaxCurve z;
		}

		public class ColorOverLifetimeModule
		{
			public MinMaxGradient color;
		}

		public struct MinMaxCurve
		{
			public float constant;
		}

		public struct MinMaxGradient
		{
			public Color color;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Plays nothing; Unity's PlayOneShot plays the clip once on this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
