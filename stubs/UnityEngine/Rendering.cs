// Stand-in for Unity's rendering and sound types (Unity engine): nothing is drawn or played;
// each component holds the values the game sets. Assets are blank.
namespace UnityEngine
{
	public class Sprite : Object
	{
		private Vector2 m_pivot;
		private float m_fPixelsPerUnit = 100f;

		public Vector2 pivot
		{
			get { return m_pivot; }
		}

		public float pixelsPerUnit
		{
			get { return m_fPixelsPerUnit; }
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
	}

	public class Mesh : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Gradient
	{
	}

	public struct GradientAlphaKey
	{
	}

	public struct GradientColorKey
	{
	}

	public class Renderer : Component
	{
		public int sortingLayerID { get; set; }
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
	}

	public class LineRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class CanvasRenderer : Component
	{
	}

	public class ParticleSystem : Component
	{
		internal bool m_isPlaying;

		public void Play()
		{
			m_isPlaying = true;
		}

		public void Stop()
		{
			m_isPlaying = false;
		}
	}

	public class AudioSource : Behaviour
	{
		internal bool m_isPlaying;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;

		public void Play()
		{
			m_isPlaying = true;
		}

		public void Stop()
		{
			m_isPlaying = false;
		}

		// A one-shot sound neither stops nor changes the clip that is playing.
		public void PlayOneShot(AudioClip c, float v)
		{
		}
	}

	// An orthographic camera looking down +z: the screen is Screen.width by Screen.height pixels and
	// orthographicSize world units are half its height.
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.s_nHeight; }
		}

		// The main camera is the first live camera whose object the host tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.Objects())
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled && go.activeInHierarchy && go.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		// Set only while a camera renders, which never happens here.
		public static Camera current
		{
			get { return null; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unitsPerPixel = 2f * orthographicSize / pixelHeight;
			Vector3 position = transform.position;
			return new Vector3(position.x + (p.x - pixelWidth * 0.5f) * unitsPerPixel, position.y + (p.y - pixelHeight * 0.5f) * unitsPerPixel, position.z + p.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 point = ScreenToWorldPoint(p);
			return new Ray(new Vector3(point.x, point.y, transform.position.z), new Vector3(0f, 0f, 1f));
		}
	}
}
