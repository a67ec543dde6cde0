// A UI text that takes the current colour when UIManager recolours its children.
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class RecolorableText : MonoBehaviour, IRecolorable
    {
        public void ApplyColor(Color color)
        {
            GetComponent<Text>().color = color;
        }
    }
}
