using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by both parts: hierarchy walks, debug strings, time format and where the
/// current touch started.
/// </summary>
public static class BrinozaUtils {

	/// <summary>
	/// Where the current touch started (screen pixels, origin bottom-left); set by UpdateFingerPos,
	/// which Game.Update calls every frame.
	/// </summary>
	public static Vector2 fingerDownPos;

	/// <summary>
	/// Sets the object and every child below it, inactive ones included.
	/// </summary>
	public static void SetActiveRecursively(GameObject _go, bool _active) {
		_go.SetActive(_active);
		for(int i = 0; i < _go.transform.childCount; i++) {
			SetActiveRecursively(_go.transform.GetChild(i).gameObject, _active);
		}
	}

	/// <summary>
	/// Depth-first search by name below _parent (the parent itself is not checked); null when missing.
	/// </summary>
	public static Transform FindTransformInChildren(Transform _parent, string _name) {
		for(int i = 0; i < _parent.childCount; i++) {
			Transform child = _parent.GetChild(i);
			if(child.name == _name) {
				return child;
			}
			Transform found = FindTransformInChildren(child, _name);
			if(found != null) {
				return found;
			}
		}
		return null;
	}

	public static void DestroyChildren(Transform _parent) {
		for(int i = _parent.childCount - 1; i >= 0; i--) {
			Object.Destroy(_parent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Sorts by object name in ordinal order, e.g. gate01 before gate02.
	/// </summary>
	public static void SortArrayByNames<T>(T[] _array) where T : Object {
		System.Array.Sort(_array, (a, b) => string.CompareOrdinal(a.name, b.name));
	}

	public static string ArrayToString<T>(T[] _array) {
		return Join(_array);
	}

	public static string IntArrayToString(int[] _array) {
		return Join(_array);
	}

	public static string ListToString<T>(List<T> _list) {
		return Join(_list);
	}

	private static string Join(IEnumerable _items) {
		if(_items == null) {
			return "null";
		}
		List<string> parts = new List<string>();
		foreach(object o in _items) {
			parts.Add(o == null ? "null" : o.ToString());
		}
		return "[" + string.Join(", ", parts.ToArray()) + "]";
	}

	/// <summary>
	/// Minutes, seconds and milliseconds, e.g. 83.5 gives "01:23.500"; capped at 99:59.999.
	/// </summary>
	public static string GetFormattedTime(float _seconds) {
		int ms = Mathf.Clamp((int)(_seconds * 1000f), 0, 99 * 60000 + 59999);
		return string.Format("{0:00}:{1:00}.{2:000}", ms / 60000, (ms / 1000) % 60, ms % 1000);
	}

	/// <summary>
	/// Reads the first finger through the mouse emulation (the engine reports touch 0 as mouse 0).
	/// </summary>
	public static void UpdateFingerPos() {
		if(Input.GetMouseButtonDown(0)) {
			fingerDownPos = Input.mousePosition;
		}
	}

	public static bool AreColorsEqual(Color32 _a, Color32 _b) {
		return _a.r == _b.r && _a.g == _b.g && _a.b == _b.b && _a.a == _b.a;
	}

	public static Rect FloorRect(Rect _rect) {
		return new Rect(Mathf.Floor(_rect.x), Mathf.Floor(_rect.y), Mathf.Floor(_rect.width), Mathf.Floor(_rect.height));
	}
}
