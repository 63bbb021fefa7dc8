/*
 * Static helpers used across the game: bit and array formatting, clamping, color comparison, a
 * single finger position that falls back to the mouse, hierarchy operations, paths, time
 * formatting and iOS version parsing. UpdateFingerPos and GetFingerPos share one static field, and
 * SortArrayByNames relies on the nested NameSorter.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

#pragma warning disable

public class Utils : MonoBehaviour {
	private static Vector2 fingerPos = new Vector2(0,0);
	
	// Calculation functions
	public static string IntToBinaryString ( int _num ) {
		string binString = string.Empty;
		// Walks bit 31 down to bit 0, so the result is always 32 characters; 5 gives 29 zeros then
		// 101, and -1 gives 32 ones.
		for (int i = 31; i >= 0 ; i--) {
			binString += (_num & (1 << i)) != 0 ? "1" : "0";
		}
		
		return binString;
	}
	
	public static int GetNumberOfSetBits ( int _num ) {
		int count = 0;
		
		for (int i = 31; i >= 0 ; i--) {
			count += (_num & (1 << i)) != 0 ? 1 : 0;
		}
		
		return count;
	}
	
	public static string ListToString ( IList list ) {
		string s = "[";
		for (int i = 0; i < list.Count; i++ ) {
			if (list[i] == null) {
				s += "null";
			}
			else {
				s += list [i].ToString();
			}
			
			if(i < list.Count - 1) {
				s += ", ";
			}
		}
		return s + "]";
	}
	
	// array to string methods
	public static string IntArrayToString( int[] a ) {
		if(a.Length == 0) {
			return "int[]";
		}
		
		string s = "int["+a[0];
		for( int i=1; i<a.Length; i++ ) {
			s += "," + a[i];
		}
		return s+"]";
	}
	
	public static string ArrayToString( object[] a ) {
		if(a.Length == 0) {
			return "[]";
		}
		
		string s = "[" + a[0];
		for( int i=1; i<a.Length; i++ ) {
			s += ", " + a[i];
		}
		return s+"]";
	}
	
	public static int GetIntArraySum( int[] _array ) {
		int i=0;
		for (int j=0; j<_array.Length; ++j){
			i+=_array[j];
		}
		return i;
	} 
	
	// Array functions
	public static void SortArrayByNames( UnityEngine.Object[] array ) {
        Array.Sort(array, new NameSorter());
	}
	
	// Basic math functions
	public static int Limit( int min, int current, int max ) {
		// Max first, then Min: Limit(0, 15, 10) gives 10 and Limit(0, -3, 10) gives 0; if min
		// exceeds max, the result is max.
		current = Mathf.Max( min, current );
		current = Mathf.Min( current, max );
		
		return current;
		
	}
	
	public static float Limit( float min, float current, float max ) {
		current = Mathf.Max( min, current );
		current = Mathf.Min( current, max );
		
		return current;
	}
	
	// Color comparison
	public static bool AreColorsEqual( Color32 c1, Color32 c2 ) {
		return c1.a == c2.a && c1.b == c2.b && c1.g == c2.g && c1.r == c2.r;
	}
	
	// cross platform finger position
#region fingerpos
	public static void UpdateFingerPos() {
		//check for mouse (because its so much easier to debug mouse input)
		if( Input.touchCount == 0 ){
			fingerPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            return;
		}
		
		// With touches present the first touch wins; the value only changes when UpdateFingerPos
		// runs, so GetFingerPos returns whatever the last call stored.
		fingerPos = Input.touches[0].position;
	}

    public static Vector2 GetFingerPos()
    {
        return fingerPos;
    }
#endregion

	#region GameObject / Component / Prefabs
	
		public static void DestroyChildren( Transform _transform ) {
		// Runs from the last child to the first because DestroyImmediate removes each child at
		// once, which would shift the indices of a forward loop.
		for (int i = _transform.childCount - 1; i >= 0; --i) {
			DestroyImmediate(_transform.GetChild(i).gameObject, true);
		}
	}
	
		// disable all behaviours of the object and its children
	public static void DisableAllComponents( GameObject gameObject ) {
		
		if(!gameObject.activeInHierarchy) {
			Debug.LogWarning("disabling components on inactive GameObject might not work as expected");
		}
		
		// GetComponentsInChildren without includeInactive skips inactive objects, which is why an
		// inactive root gets the warning above.
		Behaviour[] behaviours = gameObject.GetComponentsInChildren<Behaviour>();
		foreach(Behaviour behv in behaviours) {
			behv.enabled = false;
		}
	}

	public static Transform FindTransformInChildren( Transform _trans, string _name ) {
		// Includes inactive objects and the root itself; the first name match in the returned
		// order wins, and null means nothing matched.
		Transform[] transforms = _trans.GetComponentsInChildren<Transform>(true);
		
		for( int i=0; i<transforms.Length; i++ ) {
			if(transforms[i].name == _name)
			{
				return transforms[i];
			}
		}
		
		return null;
	}

	#endregion

	public static string GetLocalPath() {
		string path;
		
		if(Application.isEditor) {
			// In the editor this points one level above the Assets folder, the project root; on
			// devices it is the persistent data folder, both with a trailing slash.
			path = Application.dataPath + "/../";
		}
		else {
			path = Application.persistentDataPath + "/";
		}
		
		return path;
	}
	
	public static string GetFormattedTime(float _seconds) {
		// 75.5 splits into 1 minute, 15 seconds and 500 ms, formatted as 1:15.500; seconds pad to
		// two digits, milliseconds to three (7 ms as 007), minutes not at all.
		int minutes = (int) (_seconds / 60.0f);
		_seconds -= minutes * 60.0f;
		int seconds = (int) _seconds;
		_seconds -= seconds;
		int msec = (int)( _seconds * 1000.0f);
		
		string sec = seconds < 10 ? "0" + seconds.ToString() : seconds.ToString();
		string ms = msec < 10 ? "0" + msec.ToString() : msec.ToString();
		ms = msec < 100 ? "0" + ms : ms;
		
		return minutes + ":" + sec + "." + ms;
	}
	
	public static Rect FloorRect( Rect _rect ) {
		_rect.x = Mathf.Floor(_rect.x);
		_rect.y = Mathf.Floor(_rect.y);
		
		_rect.width = Mathf.Floor(_rect.width);
		_rect.height = Mathf.Floor(_rect.height);
		
		return _rect;
	}
	
	public static void SetActiveRecursively( GameObject _gameObject, bool _active ) {
		Transform[] transforms = _gameObject.GetComponentsInChildren<Transform>(true);
		
		for( int i=0; i<transforms.Length; i++ ){
			transforms[i].gameObject.SetActive(_active);
		}
		
		_gameObject.SetActive(_active);
	}

    public static int GetIOSMajorVersion() {
        int iosMajorVersion = -1;
		// "iPhone OS 9.3.2" becomes "9.3.2", then the part before the first dot, "9", and 9 is
		// returned; text that does not parse leaves TryParse's output at 0.
		string iOSVer = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
		string majorPart = iOSVer.Split('.')[0];
		int.TryParse( majorPart, out iosMajorVersion );
		Debug.Log( "ios major version detected:" + iosMajorVersion );
        return iosMajorVersion;
    }

    internal sealed class NameSorter : IComparer {
        int IComparer.Compare(object x, object y) {
            CaseInsensitiveComparer comp = new CaseInsensitiveComparer();
            String nameX = ((UnityEngine.Object)x).name;
            String nameY = ((UnityEngine.Object)y).name;
            return comp.Compare(nameX, nameY);
        }
    }
}
