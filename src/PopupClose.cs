/*
 * Forwards clicks to the linked popup controller, passing this GameObject along.
 */
using UnityEngine;

public class PopupClose : MonoBehaviour
{
        public BasicPopup popController;

        public void OnClick()
        {
                popController.OnClickClose(gameObject);
        }
}
