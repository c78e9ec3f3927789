using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour
{
	// Shows the battle's result; once it is confirmed the game goes back to the map.
	public void ProcessGameEnd(PlayerWinLose result)
	{
		Hashtable attributes = Utils.Hash(new object[] {
			ResultPopup.KEY_BATTLE_RESULT, result,
			ResultPopup.KEY_RESULT_TITLE, result == PlayerWinLose.Lose ? "Fail" : "Victory" });
		
		Manager.PopupManager.ShowPopup(PopupType.Result, OnResultResponse, attributes);
	}
	
	void OnResultResponse(PopupResponse response)
	{
		if (response == PopupResponse.Confirm)
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
	}
}
