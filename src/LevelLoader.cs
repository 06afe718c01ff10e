/*
 * On start, splits the assigned level text on newlines and logs each line to the console.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour {
	public TextAsset levelText;

	// Use this for initialization
	void Start () {
		string levelString = levelText.text;
		string[] splitted = levelString.Split('\n');
		foreach (string d in splitted) {
			Debug.Log(d);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
