// A plain stand-in for TextMeshPro's UI label: it keeps its text, colour and size; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float fontSize = 36;
    }
}
