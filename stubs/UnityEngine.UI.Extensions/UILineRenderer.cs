// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): UILineRenderer keeps its points and colour, draws nothing.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : Graphic
    {
        public Vector2[] Points = new Vector2[0];
    }
}
