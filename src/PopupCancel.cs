/*
 * Forwards a click to the assigned popup's cancel handler, passing this object.
 */
using UnityEngine;

public class PopupCancel : MonoBehaviour
{
        public BasicPopup popController;

        public void OnClick()
        {
                popController.OnClickCancel(gameObject);
        }
}
