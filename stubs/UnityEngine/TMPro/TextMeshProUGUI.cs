// Stand-in for the TextMeshPro UI text (not the real package): a UI text label.
using UnityEngine.UI;

namespace TMPro;

public class TextMeshProUGUI : Graphic
{
    public string text { get; set; } = "";
}
