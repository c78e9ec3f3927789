using UnityEngine;

public class PopupRoot : MonoBehaviour
{
        /// <summary>
        /// A list of popups to preload.
        /// </summary>
        public BasicPopup[] preloadPopupList;
}
