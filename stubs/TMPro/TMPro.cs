// Stand-in for TextMesh Pro (TMPro): the scripts only import the namespace (CityInfoManagerUI), so it holds one text type.
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Empty in this stub, with no text property, unlike TextMesh Pro's TextMeshProUGUI.
    /// </summary>
    public class TextMeshProUGUI : Graphic { }
}
