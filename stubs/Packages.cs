// Stand-in for the Unity packages the scripts use: SceneManagement, UI, the Input System, TextMeshPro,
// Unity.Mathematics and the Asset Store's LeanTween. Only the members the scripts call; no renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // the scene is loaded at the end of the frame
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Engine.SceneIndex(sceneName));
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInput : Component
    {
        // 0 for the first PlayerInput made, 1 for the next
        public int playerIndex => Array.IndexOf(Object.FindObjectsByType<PlayerInput>(FindObjectsSortMode.None), this);
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;

            // the host's part hands on what the device gave: a Vector2 for a stick, a bool or float for a button
            public CallbackContext(object value) { this.value = value; }

            public T ReadValue<T>() where T : struct => (T)value;
            public bool ReadValueAsButton() => Convert.ToSingle(value) >= 0.5f;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text = "";
        public float alpha = 1;
        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace Unity.Mathematics
{
    public static class math
    {
        public static float abs(float x) => MathF.Abs(x);
    }
}

public class LTDescr
{
    internal float time, passed;
    internal UnityEngine.Object target;
    internal Action<float> apply;
    internal Action<float> onUpdate;
    internal Func<float, float> ease = t => t;

    const float back = 1.70158f;

    public LTDescr setEaseOutBack()
    {
        ease = t => 1 + (back + 1) * MathF.Pow(t - 1, 3) + back * MathF.Pow(t - 1, 2);
        return this;
    }

    public LTDescr setEaseInBack()
    {
        ease = t => (back + 1) * t * t * t - back * t * t;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }
}

// tweens start now from the current value and advance with each frame
public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        float from = canvasGroup.alpha;
        return Add(canvasGroup, time, e => canvasGroup.alpha = from + (to - from) * e);
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        Vector3 from = rectTransform.localScale;
        return Add(rectTransform, time, e => rectTransform.localScale = from + (to - from) * e);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = null;
        tween = Add(gameObject, time, e => tween.onUpdate?.Invoke(from + (to - from) * e));
        return tween;
    }

    static LTDescr Add(UnityEngine.Object target, float time, Action<float> apply)
    {
        var tween = new LTDescr { target = target, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    internal static void Step(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            tween.passed += deltaTime;
            float t = tween.target ? Math.Min(1, tween.passed / tween.time) : 1;
            if (tween.target) tween.apply(tween.ease(t));
            if (t >= 1) tweens.Remove(tween);
        }
    }
}
