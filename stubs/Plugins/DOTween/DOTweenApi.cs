// Stands in for DOTween (Demigiant): DOVirtual, the SpriteRenderer fade shortcut and the Kill/OnComplete extensions.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(() => from, to, duration, x => onVirtualUpdate(x));
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(() => target.color.a, endValue, duration, a =>
            {
                var color = target.color;
                color.a = a;
                target.color = color;
            });
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete it first jumps to the end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t.Stop(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
