// Stand-in for the Unity engine (not rebuilt): UI components, events, pointer handlers and scene
// management. Nothing is drawn; the host calls the pointer handlers as Unity's event system would.
// Left out: layout, raycasting, navigation, fonts and sprites' pixels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Alpha of a UI element; CrossFadeAlpha moves it over time.
    /// </summary>
    public class CanvasRenderer
    {
        float from = 1f;
        float to = 1f;
        double start;
        float duration;
        bool unscaled;

        public void SetAlpha(float alpha)
        {
            from = to = alpha;
            duration = 0;
        }

        public float GetAlpha()
        {
            if (duration <= 0)
                return to;
            // With ignoreTimeScale, the fade clock is frameCount / 60, a fixed 60 frames per
            // second, whereas Unity's fade runs on unscaled real time.
            double now = unscaled ? Time.frameCount / 60.0 : Time.timeAsDouble;
            return Mathf.Lerp(from, to, (float)((now - start) / duration));
        }

        internal void Fade(float alpha, float seconds, bool ignoreTimeScale)
        {
            from = GetAlpha();
            to = alpha;
            unscaled = ignoreTimeScale;
            start = ignoreTimeScale ? Time.frameCount / 60.0 : Time.timeAsDouble;
            duration = seconds;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        [NonSerialized] readonly CanvasRenderer renderer = new CanvasRenderer();

        public CanvasRenderer canvasRenderer { get { return renderer; } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            renderer.Fade(alpha, duration, ignoreTimeScale);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>
        /// Takes input when active, enabled, interactable and no CanvasGroup above blocks it.
        /// </summary>
        internal bool TakesInput()
        {
            if (!isActiveAndEnabled || !interactable)
                return false;
            // Every CanvasGroup up to the root counts here; Unity stops the walk at a group that
            // has ignoreParentGroups set.
            for (Transform t = transform; t is not null; t = t.parent)
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                    if (!group.blocksRaycasts || !group.interactable)
                        return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Any click reaches onClick, whereas Unity's Button acts only on the left button.
            if (TakesInput())
                onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>
        /// A new value invokes onValueChanged.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                // The value is not clamped to a minimum and maximum as Unity's Slider clamps it;
                // as in Unity, an unchanged value fires no event.
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>
        /// A copy for Instantiate: listeners whose target is inside the original are bound to the
        /// copy's counterpart.
        /// </summary>
        internal UnityEventBase Copy(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate d in listeners)
            {
                object target = d.Target == null ? null : remap(d.Target);
                copy.listeners.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList())
                call(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; private set; }
        public int buildIndex { get; private set; }

        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    /// <summary>
    /// LoadScene takes effect at the end of the frame: the old scene's objects are destroyed, the
    /// new one is built and woken, then sceneLoaded fires.
    /// </summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return Engine.activeScene;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            int index = Engine.SceneIndex(sceneName);
            if (index < 0)
                Debug.LogError("Scene '" + sceneName + "' is not in the build list");
            else
                Engine.LoadScene(index);
        }

        internal static void RaiseLoaded(Scene scene)
        {
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }
    }
}
