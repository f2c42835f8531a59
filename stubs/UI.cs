// Stand-in for the Unity engine: the UI that the game scripts and the example use. Nothing is drawn;
// the example prints texts and sprites.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>The alpha that a UI element is drawn with; CrossFadeAlpha fades it over time.</summary>
    public class CanvasRenderer : Component
    {
        internal static readonly Dictionary<CanvasRenderer, (float target, float perSecond)> fading = new Dictionary<CanvasRenderer, (float, float)>();
        float alpha = 1;

        public void SetAlpha(float value)
        {
            alpha = value;
            fading.Remove(this);
        }
        public float GetAlpha() => alpha;

        internal void FadeTo(float target, float duration) =>
            fading[this] = (target, duration <= 0 ? float.MaxValue : System.Math.Abs(target - alpha) / duration);

        internal static void Fade(float dt)
        {
            foreach (var (renderer, (target, perSecond)) in new Dictionary<CanvasRenderer, (float, float)>(fading))
            {
                float step = perSecond * dt;
                renderer.alpha = System.Math.Abs(target - renderer.alpha) <= step ? target : renderer.alpha + System.Math.Sign(target - renderer.alpha) * step;
                if (renderer.alpha == target) fading.Remove(renderer);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        // Unity adds the CanvasRenderer that a Graphic requires.
        internal override void OnAdded()
        {
            if (canvasRenderer == null) gameObject.AddComponent<CanvasRenderer>();
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.FadeTo(alpha, duration);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ForEach(l => l());
    }
}
