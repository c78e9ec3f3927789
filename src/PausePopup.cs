/*
 * Runs the in-game pause dialog. Its continue, restart and exit buttons are wired to handlers
 * while the object is enabled and unwired when it is disabled. Continue reports Cancel to the
 * opener and hides the dialog at once. Restart and exit first open a message popup through
 * PopupManager, and they act only in ConfirmRestart or ConfirmExit when that popup answers
 * Confirm. Each button handler checks the inherited isReady and isShowing flags, and the dialog is
 * hidden through its own showTicket.
 */
using UnityEngine;
using System.Collections;
using System;

public class PausePopup : BasicPopup
{
        /// <summary>
        /// Keys looked up in the hash given to SetupUI; their values are cast to string, so a
        /// non-string value throws and a missing key leaves the label text null.
        /// </summary>
        public const string ATTKEY_POPUP_CONTINUE_BTN_LABLE			= "ContinueButtonLabel";

        public const string ATTKEY_POPUP_EXIT_BTN_LABLE				= "ExitButtonLabel";

        public const string ATTKEY_POPUP_RESTART_BTN_LABLE			= "RestartButtonLabel";

        [SerializeField]
        private UILabel continueButtonLabel;

        [SerializeField]
        private UILabel restartButtonLabel;

        [SerializeField]
        private UILabel exitButtonLabel;
	
		[SerializeField]
		private GameObject continueButtonGO;

        [SerializeField]
        private GameObject restartButtonGO;

        [SerializeField]
        private GameObject exitButtonGO;
        private Definition def;

        bool isShowingAlert;
		

        /// <summary>
        /// Each button is optional: the Unity object test skips unassigned or destroyed references,
        /// and the same tests in OnDisable remove exactly these delegates, so re-enabling does not
        /// stack a second handler.
        /// </summary>
        protected override void OnEnable()
        {
                if (continueButtonGO)
                {
                        UIEventListener.Get(continueButtonGO).onClick += onResumeGame;
                }
                if (restartButtonGO)
                {
                        UIEventListener.Get(restartButtonGO).onClick += onRestartPressed;
                }
                if (exitButtonGO)
                {
                        UIEventListener.Get(exitButtonGO).onClick += onExitPressed;
                }
		}

        protected override void OnDisable()
        {
                if (continueButtonGO)
                {
                        UIEventListener.Get(continueButtonGO).onClick -= onResumeGame;
                }
                if (restartButtonGO)
                {
                        UIEventListener.Get(restartButtonGO).onClick -= onRestartPressed;
                }
                if (exitButtonGO)
                {
                        UIEventListener.Get(exitButtonGO).onClick -= onExitPressed;
                }
        }

        public override void SetupUI(Hashtable pAttributeHash)
        {
                base.SetupUI(pAttributeHash);
                if (continueButtonLabel)
                {
                        // Labels are filled after base.SetupUI, so these captions are the last
                        // ones written to them.
                        continueButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_CONTINUE_BTN_LABLE];
                }
                if (exitButtonLabel)
                {
                        exitButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_EXIT_BTN_LABLE];
                }
                if (restartButtonLabel)
                {
                        restartButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_RESTART_BTN_LABLE];
                }
        }

        public void onRestartPressed(GameObject go)
        {
                Debug.Log("onRestartPressed");
                // Clicks are ignored unless the inherited flags show the dialog is both ready and
                // showing.
                if (isReady && isShowing)
                {
                        // Restart is not immediate: the "restart" message settings drive a
                        // confirmation popup whose answer arrives in ConfirmRestart.
                        Manager.PopupManager.ShowPopup(PopupType.Message, ConfirmRestart, Manager.PopupConfig.GetMessageSettingHash("restart"));
                        isShowingAlert = true;
                }
        }

        public void onResumeGame(GameObject go)
        {
                Debug.Log("onResumeGame");
                if (isReady && isShowing)
                {
                        // Cancel tells the opener the game resumes; the handler is optional.
                        if (responseHandler != null)
                                responseHandler(PopupResponse.Cancel);

				Manager.PopupManager.HidePopup(this.showTicket);
                }
        }

        public void onExitPressed(GameObject go)
        {
                Debug.Log("onExitPressed");
                if (isReady && isShowing)
                {
                        Manager.PopupManager.ShowPopup(PopupType.Message, ConfirmExit, Manager.PopupConfig.GetMessageSettingHash("exit"));
                        isShowingAlert = true;
                }
        }

        /// <summary>
        /// On Confirm this switches the tutorial off, reports Close to the opener, marks the
        /// tutorial passed and returns to the previous menu scene. Cancel or Close on the
        /// confirmation only clears isShowingAlert, and the pause dialog stays open.
        /// </summary>
        private void ConfirmExit(PopupResponse response)
        {
                switch (response)
                {
                        case PopupResponse.Confirm:
                                Manager.UserProfileManager.ActiveTutorial = false;
                                if (isReady && isShowing)
                                {
                                        if (responseHandler != null)
                                                responseHandler(PopupResponse.Close);

                                        Manager.PopupManager.HidePopup(this.showTicket);
                                }

                                // The profile is saved only when the flag actually changes, so
                                // later exits do not write it again.
                                if (!Manager.UserProfileManager.isPassedTutorial)
                                {
                                        Manager.UserProfileManager.isPassedTutorial = true;
                                        Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
                                }
								
						        // The scene change runs whether or not the guarded hide above ran.
						        Debug.Log("ConfirmExit - LastScene :" + Enum.GetName(typeof(Scene), Manager.SceneManager.LastScene));
                                // Returns to Option when that was the last scene; any other last
                                // scene leads to MapSelection.
                                if(Manager.SceneManager.LastScene == Scene.Option){
									
						        	Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
                                }else {
                                	Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
                                }
								
                                break;
                        case PopupResponse.Cancel:
                        case PopupResponse.Close:
                                isShowingAlert = false;
                                break;
                }
        }
		
        /// <summary>
        /// Confirm is passed on to the opener, unlike the Close sent by exit, so the opener can
        /// tell restart from exit; PlayGame is loaded even when the guard fails.
        /// </summary>
        private void ConfirmRestart(PopupResponse response)
        {
                switch (response)
                {
                        case PopupResponse.Confirm:
                                if (isReady && isShowing)
                                {
                                        if (responseHandler != null)
                                                responseHandler(PopupResponse.Confirm);

                                        Manager.PopupManager.HidePopup(this.showTicket);
                                }
                                Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
                                break;
                        case PopupResponse.Cancel:
                        case PopupResponse.Close:
                                isShowingAlert = false;
                                break;
                }

        }

        //Win button
        bool pressWin;
        /// <summary>
        /// Only in tutorial mode, this draws a 100 by 100 button on the right edge, centred
        /// vertically; for example, on a 1920 by 1080 screen it sits at x 1820, y 490. GUI.color
        /// alpha 0 makes it invisible but still clickable.
        /// </summary>
        public void OnGUI2()
        {
                if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.Tutorial)
                {
                        GUI.color = new Color(0, 0, 0, 0);
                        if (GUI.Button(new Rect(Screen.width - 100, Screen.height / 2 - 50, 100, 100), "Win"))
                        {
                                pressWin = true;
                                // Needs an object named GameCore with a LevelManager in the scene;
                                // the win is sent straight to ProcessGameEnd.
                                LevelManager levelManager = GameObject.Find("GameCore").GetComponent<LevelManager>();
                                levelManager.ProcessGameEnd(PlayerWinLose.Win);
                        }

                        if (pressWin)
                        {
                                // After the press, pressWin keeps a visible label drawn over the
                                // same rectangle on every later call.
                                GUI.color = new Color(1, 1, 1, 1);
                                GUI.Label(new Rect(Screen.width - 100, Screen.height / 2 - 50, 100, 100), "Pressed \"Win\"\nPress continue and wait to win");
                        }
                }
        }
}
