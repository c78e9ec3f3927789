/*
 * Base for selection pages: holds the tab host and title key, with Refresh and ValidateSelectPage
 * defaults that only log, the latter always passing.
 */
using UnityEngine;

public class SelectPanel : MonoBehaviour
{
    protected UITabHost uiTabHost;

    private string titleKey = "Select";
    public string TitleKey { get { return this.titleKey; } set { this.titleKey = value; } }

    public virtual void Refresh()
    {
		Debug.Log("Refresh called");
	}

    public virtual bool ValidateSelectPage()
    {
        Debug.Log("ValidateSelectPage called");
        return true;
    }
}
