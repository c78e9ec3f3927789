using UnityEngine;
using System;

/// <summary>
/// Loads the game's levels and walks the screens forward and back.
/// </summary>
public class SceneManager : MonoBehaviour
{
	// The screens in the order continue walks them; back walks them the other way.
	private static readonly Scene[] FLOW = { Scene.Title, Scene.MapSelection, Scene.UpgradeMenu, Scene.SelectMenu, Scene.PlayGame };
	
	private Scene lastScene = Scene.InitScene;
	
	public Scene LastScene
	{
		get { return lastScene; }
	}
	
	private Scene CurrentScene
	{
		get { return (Scene)Enum.Parse(typeof(Scene), Application.loadedLevelName); }
	}
	
	public void LoadScene(Scene scene)
	{
		Application.LoadLevel(Enum.GetName(typeof(Scene), scene));
	}
	
	public void LoadSceneWithLoadingScreen(Scene scene)
	{
		lastScene = CurrentScene;
		LoadScene(scene);
	}
	
	public void OnClickBack()
	{
		int index = Array.IndexOf(FLOW, CurrentScene);
		if (index > 0)
		{
			LoadSceneWithLoadingScreen(FLOW[index - 1]);
		}
	}
	
	public void OnClickContinue()
	{
		int index = Array.IndexOf(FLOW, CurrentScene);
		if (index >= 0 && index < FLOW.Length - 1)
		{
			LoadSceneWithLoadingScreen(FLOW[index + 1]);
		}
	}
}
