// Stand-in for Unity's canvas components (UnityEngine): Canvas, CanvasGroup, CanvasRenderer keep their values, draw nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }

    public class CanvasRenderer : Component
    {
        float _alpha = 1f;
        public float GetAlpha() => _alpha;
        public void SetAlpha(float alpha) => _alpha = alpha;
    }
}
