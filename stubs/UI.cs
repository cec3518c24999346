// Stand-in for the Unity engine (UnityEngine.UI), written from the scripts' calls.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
	}

	/// <summary>
	/// value stays within 0..maxValue (1 unless set) and is rounded when wholeNumbers is set, as in Unity.
	/// </summary>
	public class Slider : MonoBehaviour
	{
		public float maxValue = 1f;
		public bool wholeNumbers;
		float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, 0f, maxValue);
				m_Value = wholeNumbers ? Mathf.Round(v) : v;
			}
		}
	}

	public class CanvasScaler : MonoBehaviour
	{
		public float matchWidthOrHeight;
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}
}
