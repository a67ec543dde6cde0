// Stand-in for Unity's engine (not the engine): UI.Text keeps its text and colour and prints the text when it changes.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        public Color color = Color.white;
        public string text { get => m_Text; set { if (m_Text == value) return; m_Text = value; System.Console.Out.WriteLine("[text " + gameObject.name + "] " + value); } }
    }
}
