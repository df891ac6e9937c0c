/*
 * Vector, array and UI helper extensions. Angles are in radians, and the origin overloads rotate
 * about a pivot by shifting to it and back.
 */
using UnityEngine;

public static class ExtensionMethods {

	/// <summary>
	/// This is a 2D rotation in the XZ plane that leaves y unchanged. For example, (1,0,0) rotated
	/// by π/2 gives (0,0,1).
	/// </summary>
	public static Vector3 RotateAroundY(this Vector3 self, float angle) {
		Vector3 result = self;
		result.x = self.x * Mathf.Cos (angle) - self.z * Mathf.Sin (angle);
		result.z = self.x * Mathf.Sin (angle) + self.z * Mathf.Cos (angle);

		return result;
	}

	public static Vector3 RotateAroundY(this Vector3 self, float angle, Vector3 origin) {
		return (self - origin).RotateAroundY (angle) + origin;
	}

	/// <summary>
	/// This is the same rotation in the YZ plane. Here (0,1,0) rotated by π/2 gives (0,0,1).
	/// </summary>
	public static Vector3 RotateAroundX(this Vector3 self, float angle) {
		Vector3 result = self;
		result.y = self.y * Mathf.Cos (angle) - self.z * Mathf.Sin (angle);
		result.z = self.y * Mathf.Sin (angle) + self.z * Mathf.Cos (angle);
		
		return result;
	}

	public static Vector3 RotateAroundX(this Vector3 self, float angle, Vector3 origin) {
		return (self - origin).RotateAroundX (angle) + origin;
	}

	public static Vector3 Invert(this Vector3 self) {
		return new Vector3 (-self.x, -self.y, -self.z);
	}

	public static T GetRandom<T>(this T[] self) {
		if (self.Length > 0) {
			// The integer Random.Range excludes its maximum, so every index from 0 to Length-1 can
			// be picked. An empty array returns default(T).
			return self [Random.Range (0, self.Length)];
		}

		return default(T);
	}

	public static Transform[] GetTransforms(this GameObject[] self) {
		Transform[] results = new Transform[self.Length];

		for (int i = 0; i < self.Length; i++) {
			results[i] = self[i].GetComponent<Transform>();
		}

		return results;
	}

	public static bool IsAnyButtonDown(this string[] names) {

		if (names != null) {
			foreach(string str in names) {
				if(str != null && Input.GetButtonDown(str))
					return true;
			}
		}

		return false;
	}

	public static int IndexOf<T>(this T[] self, T value) {
		for(int i = 0; i < self.Length; i++) {
			// A null value matches a null slot, and other slots are compared with Equals. The
			// first match wins, and -1 means no match.
			if((value == null && self[i] == null) || (self[i] != null && self[i].Equals(value)))
				return i;
		}

		return -1;
	}

	public static void SetEmisionEnabled(this ParticleSystem[] self, bool value) {
		foreach (ParticleSystem pSystem in self) {
			pSystem.enableEmission = value;
		}
	}

	public static void SetAllActive(this GameObject[] self, bool value) {
		foreach (GameObject go in self) {
			// Unity's bool conversion skips entries that are null or destroyed.
			if(go)
				go.SetActive(value);
		}
	}

	/// <summary>
	/// Returns the positions of the toggles that are on. For example, on/off/on gives [0, 2]. Null
	/// toggles are logged and left out.
	/// </summary>
	public static int[] GetActiveIndices(this MainMenu.ToggleInformations[] self) {
		System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int> ();

		for (int i = 0; i < self.Length; i++) {
			UnityEngine.UI.Toggle toggle = self [i].toggle;
			if(toggle != null) {
				if(toggle.isOn) {
					result.Add (i);
				}
			}
			else {
				Debug.LogError("There is a null value in the MainMenus list of toggles!");
			}
		}

		return result.ToArray ();
	}
}
