/*
 * Forwards a click to the assigned popup's confirm handler, passing this object.
 */
using UnityEngine;

public class PopupConfirm : MonoBehaviour
{
        public BasicPopup popController;

        public void OnClick()
        {
                popController.OnClickConfirm(gameObject);
        }
}
