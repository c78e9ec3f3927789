/*
 * Runs once when its PlayMaker state is entered: resolves the target object from the owner-default
 * field, fetches its Item component and asks it to destroy itself.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Item")]
	[Tooltip("Destory Item")]
	public class DestoryItem : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Item))]
		[Tooltip("Item that need to destory")]
		public FsmOwnerDefault gameObject;

		public DestoryItem()
		{
		}

		override public void Reset()
		{
			gameObject = null;
		}

		override public void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			Item itemObj = go.GetComponent<Item>();
			itemObj.DestroyItem();
		}
	}
}
