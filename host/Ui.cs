using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds UI objects the way a scene holds them: each with a RectTransform under its parent. Missing art is a blank
    /// placeholder sprite.
    /// </summary>
    public static class Ui
    {
        public static GameObject Canvas(string name)
        {
            new GameObject("EventSystem", typeof(EventSystem));
            return new GameObject(name, typeof(Canvas));
        }

        /// <summary>An object filling its parent, with the given components.</summary>
        public static GameObject Node(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var rect = (RectTransform)go.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent, typeof(T)).GetComponent<T>();
        }

        /// <summary>An object of a fixed size at a position from the centre of its parent.</summary>
        public static GameObject Box(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
        {
            GameObject go = Node(name, parent, components);
            var rect = (RectTransform)go.transform;
            rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.sizeDelta = new Vector2(width, height);
            rect.anchoredPosition = new Vector2(x, y);
            return go;
        }

        public static Text Text(string name, Transform parent, string text)
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent)
        {
            var image = Add<Image>(name, parent);
            image.sprite = Sprite.Create(name);
            return image;
        }

        /// <summary>A button with an image and a child label, wired to a public method as the inspector would.</summary>
        public static Button Button(string name, Transform parent, string label, UnityEngine.Object target, string method, object argument = null)
        {
            GameObject go = Box(name, parent, 0, 0, 320, 80, typeof(Image), typeof(Button));
            go.GetComponent<Image>().sprite = Sprite.Create(name);
            Text(name + "Label", go.transform, label).raycastTarget = false;
            var button = go.GetComponent<Button>();
            if (target != null) button.OnClick(target, method, argument);
            return button;
        }
    }
}
