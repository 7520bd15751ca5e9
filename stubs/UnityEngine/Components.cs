// A stand-in for the Unity engine (no rendering): renderers, 2D physics and the UI the scripts use.
// Renderers keep what is set on them and draw nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank placeholder sprite: it has a name and nothing to draw.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Component
    {
        Vector3[] points = new Vector3[0];
        public bool loop { get; set; }
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
        public Vector3 GetPosition(int index) => points[index];
    }

    public class TrailRenderer : Component
    {
        public float time { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
    }

    public class Animator : Component
    {
        public float speed { get; set; } = 1;
        /// <summary>The state last given to Play.</summary>
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Camera : Component { }

    public class Canvas : Component
    {
        public Camera worldCamera { get; set; }
    }

    public class Collider2D : Component
    {
        public bool isTrigger { get; set; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        public Vector2 offset { get; set; }

        internal Vector2 center => transform.TransformPoint(offset);
        internal float worldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal bool Overlaps(Vector2 point, float otherRadius) => (point - center).magnitude <= worldRadius + otherRadius;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other, Vector2 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { point = point } };
        }

        public GameObject gameObject { get; }
        public ContactPoint2D[] contacts { get; }
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            EngineHost.LiveComponents<CircleCollider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Overlaps(point, radius)).ToArray<Collider2D>();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        // anchoredPosition is taken from the parent's lower-left corner; an overlay canvas is in screen pixels.
        internal Vector2 PivotOnScreen() => (parent is RectTransform p ? p.PivotOnScreen() + new Vector2(p.rect.x, p.rect.y) : Vector2.zero) + anchoredPosition;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - rect.PivotOnScreen();
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only so that the namespace ProgressBar.cs names exists; no script loads a scene.</summary>
    public static class SceneManager { }
}
