// Stand-in for the tween library: tweens run on engine time, each ends exactly at its target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tween
{
    public static class TweenExtensions
    {
        public static void RunTween(this Component target, TweenBase tween)
        {
            var runner = target.GetComponent<TweenRunner>() ?? target.gameObject.AddComponent<TweenRunner>();
            runner.Add(target, tween);
        }

        public static void StopAllTweens(this Component target)
        {
            var runner = target.GetComponent<TweenRunner>();
            if (runner != null)
                runner.Stop(target);
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        class Running
        {
            public Component Target;
            public TweenBase Tween;
            public float Time;
        }

        readonly List<Running> _running = new List<Running>();

        internal void Add(Component target, TweenBase tween)
        {
            _running.Add(new Running { Target = target, Tween = tween });
        }

        internal void Stop(Component target)
        {
            _running.RemoveAll(r => r.Target == target);
        }

        void Update()
        {
            foreach (var running in _running.ToArray())
            {
                if (!_running.Contains(running))
                    continue;
                running.Time += UnityEngine.Time.deltaTime;
                if (!running.Target || running.Tween.Step(running.Target, running.Time))
                    _running.Remove(running);
            }
        }
    }

    public abstract class TweenBase
    {
        bool _begun;

        public float Duration { get; protected set; }

        // Moves the tween to time seconds after its start; true once it is over.
        internal virtual bool Step(Component target, float time)
        {
            if (!_begun)
            {
                _begun = true;
                Begin(target);
            }
            float t = Duration > 0f ? Math.Min(time / Duration, 1f) : 1f;
            Apply(target, t);
            return t >= 1f;
        }

        protected virtual void Begin(Component target)
        { }

        protected abstract void Apply(Component target, float t);
    }

    public class Sequence : TweenBase
    {
        readonly TweenBase[] _items;
        int _done;

        public Sequence(params TweenBase[] items)
        {
            _items = items;
            Duration = items.Sum(i => i.Duration);
        }

        internal override bool Step(Component target, float time)
        {
            float start = 0f;
            for (int i = 0; i < _items.Length; i++)
            {
                if (i >= _done)
                {
                    if (!_items[i].Step(target, time >= Duration ? _items[i].Duration : time - start))
                        return false;
                    _done = i + 1;
                }
                start += _items[i].Duration;
            }
            return true;
        }

        protected override void Apply(Component target, float t)
        { }
    }

    public class Union : TweenBase
    {
        readonly TweenBase[] _items;

        public Union(params TweenBase[] items)
        {
            _items = items;
            Duration = items.Max(i => i.Duration);
        }

        internal override bool Step(Component target, float time)
        {
            bool done = true;
            foreach (var item in _items)
                done &= item.Step(target, time);
            return done;
        }

        protected override void Apply(Component target, float t)
        { }
    }

    public abstract class Ease : TweenBase
    {
        readonly TweenBase _inner;

        protected Ease(TweenBase inner)
        {
            _inner = inner;
            Duration = inner.Duration;
        }

        internal override bool Step(Component target, float time)
        {
            float t = Duration > 0f ? Math.Min(time / Duration, 1f) : 1f;
            _inner.Step(target, t >= 1f ? Duration : Curve(t) * Duration);
            return t >= 1f;
        }

        protected override void Apply(Component target, float t)
        { }

        protected abstract float Curve(float t);
    }

    public class EaseExponentialIn : Ease
    {
        public EaseExponentialIn(TweenBase inner) : base(inner)
        { }

        protected override float Curve(float t) { return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1)); }
    }

    public class EaseExponentialOut : Ease
    {
        public EaseExponentialOut(TweenBase inner) : base(inner)
        { }

        protected override float Curve(float t) { return 1f - (float)Math.Pow(2, -10 * t); }
    }

    public class EaseSinIn : Ease
    {
        public EaseSinIn(TweenBase inner) : base(inner)
        { }

        protected override float Curve(float t) { return 1f - (float)Math.Cos(t * Math.PI / 2); }
    }

    public class Delay : TweenBase
    {
        public Delay(float duration)
        {
            Duration = duration;
        }

        protected override void Apply(Component target, float t)
        { }
    }

    public class InvokeAction : TweenBase
    {
        readonly Action _action;

        public InvokeAction(Action action)
        {
            _action = action;
        }

        protected override void Apply(Component target, float t)
        {
            if (_action != null)
                _action();
        }
    }

    public enum ColorChannels { RGBA }

    public class ColorTo : TweenBase
    {
        readonly Color _to;
        Color _from;

        public ColorTo(Color color, float duration, ColorChannels channels)
        {
            _to = color;
            Duration = duration;
        }

        protected override void Begin(Component target)
        {
            _from = ((tk2dBaseSprite)target).color;
        }

        protected override void Apply(Component target, float t)
        {
            ((tk2dBaseSprite)target).color = new Color(Mathf.Lerp(_from.r, _to.r, t), Mathf.Lerp(_from.g, _to.g, t),
                Mathf.Lerp(_from.b, _to.b, t), Mathf.Lerp(_from.a, _to.a, t));
        }
    }

    public class OpacityTo : TweenBase
    {
        readonly float _to;
        float _from;

        public OpacityTo(float opacity, float duration)
        {
            _to = opacity;
            Duration = duration;
        }

        protected override void Begin(Component target)
        {
            _from = ((Hive.RectGraphics.TkSprite)target).opacity;
        }

        protected override void Apply(Component target, float t)
        {
            ((Hive.RectGraphics.TkSprite)target).opacity = Mathf.Lerp(_from, _to, t);
        }
    }

    public class PositionTo : TweenBase
    {
        readonly Vector3 _to;
        readonly Space _space;
        Vector3 _from;

        public PositionTo(Vector3 position, float duration, Space space)
        {
            _to = position;
            _space = space;
            Duration = duration;
        }

        protected override void Begin(Component target)
        {
            _from = _space == Space.Self ? target.transform.localPosition : target.transform.position;
        }

        protected override void Apply(Component target, float t)
        {
            var position = _from + (_to - _from) * t;
            if (_space == Space.Self)
                target.transform.localPosition = position;
            else
                target.transform.position = position;
        }
    }

    // Moves in world space to the position along an arc that rises by height times the distance, then drops onto it.
    public class PositionDropTo : TweenBase
    {
        readonly Vector3 _to;
        readonly float _height;
        Vector3 _from;

        public PositionDropTo(Vector3 position, float duration, float height)
        {
            _to = position;
            _height = height;
            Duration = duration;
        }

        protected override void Begin(Component target)
        {
            _from = target.transform.position;
        }

        protected override void Apply(Component target, float t)
        {
            var lift = _height * Vector3.Distance(_from, _to) * 4f * t * (1f - t);
            target.transform.position = _from + (_to - _from) * t + new Vector3(0f, lift);
        }
    }

    public class ScaleTo : TweenBase
    {
        readonly float _to;
        Vector3 _from;

        public ScaleTo(float scale, float duration)
        {
            _to = scale;
            Duration = duration;
        }

        protected override void Begin(Component target)
        {
            _from = target.transform.localScale;
        }

        protected override void Apply(Component target, float t)
        {
            target.transform.localScale = _from + (Vector3.one * _to - _from) * t;
        }
    }
}
