// Stand-in for Unity's UI (UnityEngine.UI): Text and RawImage as the state the game sets.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize = 14;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}
}
