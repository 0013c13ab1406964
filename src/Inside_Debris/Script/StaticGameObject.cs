/*
 * Keeps this object alive across scene loads, starting from its Awake.
 */
using UnityEngine;

public class StaticGameObject : MonoBehaviour {

	void Awake ()
	{
		DontDestroyOnLoad(this);
	}
}
