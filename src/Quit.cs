/*
 * Quits the application after five frames have finished, starting when this component starts.
 */
using UnityEngine;
using System.Collections;

public class Quit : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(DoQuit());
	}

	IEnumerator DoQuit()
	{
		// Each wait resumes after the current frame finishes rendering.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Application.Quit ();
	}
}
