// Stand-in for the DOTween tweening library (DG.Tweening): a small tween runner on the engine's frames, in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal float Duration, Elapsed;
        internal UnityEngine.Object Target;
        internal Func<Action<float>> Begin; // captures the start value, returns the setter of progress 0..1
        Action<float> _set;
        TweenCallback _complete;

        /// <summary>
        /// Here OnComplete returns Tween, while DOTween's own OnComplete is a generic extension
        /// that returns the caller's type. A Sequence chained through it is therefore typed only as
        /// Tween.
        /// </summary>
        public Tween OnComplete(TweenCallback action) { _complete = action; return this; }

        internal virtual bool Lost => (object)Target != null && Target == null;

        // Advances by dt; returns the time left over once finished, or -1 while running.
        internal virtual float Advance(float dt)
        {
            if (Begin != null && _set == null) _set = Begin();
            Elapsed += dt;
            float p = Duration <= 0f || Elapsed >= Duration ? 1f : Elapsed / Duration;
            _set?.Invoke(1f - (1f - p) * (1f - p)); // OutQuad, DOTween's default ease
            if (p < 1f) return -1f;
            Finish();
            return Elapsed - Duration;
        }

        protected void Finish() { _complete?.Invoke(); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _items = new List<Tween>();
        int _index;

        public Sequence Append(Tween t) { DOTween.Running.Remove(t); _items.Add(t); return this; }
        public Sequence AppendInterval(float interval) { _items.Add(new Tween { Duration = interval }); return this; }

        internal override bool Lost => _index < _items.Count && _items[_index].Lost;

        internal override float Advance(float dt)
        {
            for (; _index < _items.Count; _index++)
                if ((dt = _items[_index].Advance(dt)) < 0f) return -1f;
            Finish();
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Running = new List<Tween>();

        static DOTween() { Player.FrameUpdate += Update; }

        public static Sequence Sequence() => Add(new Sequence());

        public static void CompleteAll()
        {
            foreach (Tween t in Running.ToArray())
                if (Running.Remove(t) && !t.Lost) t.Advance(float.PositiveInfinity);
        }

        internal static T Add<T>(T t) where T : Tween { Running.Add(t); return t; }

        static void Update()
        {
            foreach (Tween t in Running.ToArray())
                if (Running.Contains(t) && (t.Lost || t.Advance(Time.deltaTime) >= 0f)) Running.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tween Make(UnityEngine.Object target, float duration, Func<Action<float>> begin) =>
            DOTween.Add(new Tween { Target = target, Duration = duration, Begin = begin });

        public static Tween DOAnchorPos(this RectTransform rt, Vector2 to, float duration) => Make(rt, duration, () =>
        {
            Vector2 from = rt.anchoredPosition;
            return p => rt.anchoredPosition = p < 1f ? from + (to - from) * p : to;
        });

        public static Tween DOAnchorPosY(this RectTransform rt, float to, float duration) => Make(rt, duration, () =>
        {
            float from = rt.anchoredPosition.y;
            return p => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, p < 1f ? from + (to - from) * p : to);
        });

        public static Tween DOFade(this Graphic g, float to, float duration) => Make(g, duration, () =>
        {
            float from = g.color.a;
            return p => { Color c = g.color; c.a = p < 1f ? from + (to - from) * p : to; g.color = c; };
        });
    }
}
