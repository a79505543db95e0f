// Scene building blocks: objects, components with the values a scene file gives them, UI kit
// elements and placeholder art (blank textures, silent clips) made in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static readonly Texture2D Blank = Tex(1, 1);
		static readonly Texture2D ButtonArt = Tex(120, 48);

		static GameObject Obj(string name, Transform parent = null, params Type[] types)
		{
			GameObject go = new GameObject(name, types);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>Adds a component the way a scene holds it: its serialized fields (public or
		/// [SerializeField]) that are not set are empty (strings, arrays, lists, plain data
		/// classes), not null.</summary>
		static T Add<T>(GameObject go) where T : Component
		{
			T c = go.GetComponent<T>() ?? go.AddComponent<T>();
			Serialized(c, 0);
			return c;
		}

		static T Add<T>(string name, Transform parent) where T : Component { return Add<T>(Obj(name, parent)); }

		static void Serialized(object o, int depth)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (o is Component ? BindingFlags.NonPublic : 0);
			for (Type type = o.GetType(); type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(flags))
				{
					Type t = f.FieldType;
					if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsInitOnly || f.IsNotSerialized || f.GetValue(o) != null) continue;
					if (t == typeof(string)) f.SetValue(o, string.Empty);
					else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
					else if (depth < 3 && t.IsClass && (t.IsSerializable || t == typeof(GUIStyle)) && !typeof(UnityEngine.Object).IsAssignableFrom(t)
						&& !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
					{
						object v = Activator.CreateInstance(t);
						Serialized(v, depth + 1);
						f.SetValue(o, v);
					}
				}
			}
		}

		static Texture2D Tex(int width, int height) { return new Texture2D(width, height); }

		static Sprite BlankSprite() { return Sprite.Create(Blank, new Rect(0, 0, 1, 1), Vector2.zero); }

		static AudioClip Sound(string name, float seconds = 0.5f) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

		/// <summary>An Animation with named clips of the given length; the first is its default clip.</summary>
		static Animation Anim(GameObject go, float length, WrapMode wrap, params string[] clips)
		{
			Animation anim = Add<Animation>(go);
			foreach (string name in clips)
			{
				AnimationClip clip = new AnimationClip(name, length) { wrapMode = wrap };
				if (anim.clip == null) anim.clip = clip;
				anim.AddClip(clip, name);
			}
			return anim;
		}

		// UI kit: positions are layout units of the 1024x768 target screen, y up from the bottom.
		static UIElement Ui(string name, Transform parent, float x = 0, float y = 0, int z = 0)
		{
			UIElement e = Add<UIElement>(name, parent);
			e.position = new Vector2(x, y);
			e.zIndex = z;
			return e;
		}

		static UIButton Btn(string name, Transform parent, float x, float y, GameObject target, string callback, int data = 0, int z = 20)
		{
			UIButton b = Add<UIButton>(Ui(name, parent, x, y, z).gameObject);
			b.SetTextures(ButtonArt, ButtonArt, ButtonArt, ButtonArt);
			if (target != null)
			{
				EventListener l = Add<EventListener>(b.gameObject);
				l.target = target;
				l.callback = callback;
				l.userData.intData = data;
			}
			return b;
		}

		static UITextField Txt(string name, Transform parent, float x, float y, string locaId = "", int z = 20)
		{
			UITextField t = Add<UITextField>(Ui(name, parent, x, y, z).gameObject);
			t.startupLocaId = locaId;
			t.desiredFontSize = 20;
			t.fontColor = Color.white;
			t.dimension = new Vector2(400, 40);
			return t;
		}

		static UITexture Pic(string name, Transform parent, float x, float y, Texture2D tex, int z = 5)
		{
			UITexture t = Add<UITexture>(Ui(name, parent, x, y, z).gameObject);
			t.texture = tex;
			return t;
		}

		static GUITexture Icon(string name, Transform parent, float x, float y, int z = 15)
		{
			GUITexture g = Add<GUITexture>(Ui(name, parent, x, y, z).gameObject);
			g.texture = Blank;
			return g;
		}

		static UIProgressBar Bar(string name, Transform parent, float x, float y, int z = 15)
		{
			return Add<UIProgressBar>(Pic(name, parent, x, y, Tex(200, 20), z).gameObject);
		}

		// uGUI: objects with a RectTransform; clicks reach methods through persistent calls.
		static GameObject UiObj(string name, Transform parent) { return Obj(name, parent, typeof(RectTransform)); }

		static Text Label(string name, Transform parent, string text = "")
		{
			Text t = Add<Text>(UiObj(name, parent));
			t.text = text;
			return t;
		}

		static Button UButton(string name, Transform parent, Component target = null, string method = null, UnityEngine.Object argument = null, string caption = null)
		{
			GameObject go = UiObj(name, parent);
			Image image = Add<Image>(go);
			image.sprite = BlankSprite();
			Button b = Add<Button>(go);
			b.targetGraphic = image;
			if (caption != null) Label("Text", go.transform, caption);
			if (target != null)
			{
				PersistentCall call = Add<PersistentCall>(go);
				call.target = target;
				call.method = method;
				call.argument = argument;
			}
			return b;
		}
	}

	/// <summary>Stand-in for the engine's persistent UnityEvent calls set in a scene: the Button's
	/// onClick calls method on target, with argument if one is set. References into a copied object
	/// point at the copy, as the engine remaps them.</summary>
	public class PersistentCall : MonoBehaviour
	{
		public Component target;
		public string method;
		public UnityEngine.Object argument;

		protected void Awake()
		{
			GetComponent<Button>().onClick.AddListener(Call);
		}

		void Call()
		{
			Type[] types = argument != null ? new[] { argument.GetType() } : Type.EmptyTypes;
			target.GetType().GetMethod(method, types).Invoke(target, argument != null ? new object[] { argument } : null);
		}
	}

	/// <summary>Stand-in for an animator controller state of a scene (an engine asset): the object
	/// is shown while the Animator's bool parameter is set.</summary>
	public class AnimatorState : MonoBehaviour
	{
		public string parameter;
		public GameObject shown;

		protected void LateUpdate()
		{
			bool on = GetComponent<Animator>().GetBool(parameter);
			if (shown.activeSelf != on) shown.SetActive(on);
		}
	}
}
