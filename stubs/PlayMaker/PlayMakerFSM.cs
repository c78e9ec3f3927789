// Stand-in for PlayMaker's PlayMakerFSM: a component holding an Fsm owned by its GameObject; runs nothing by itself.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	Fsm fsm;

	public Fsm Fsm
	{
		get
		{
			if (fsm == null)
				fsm = new Fsm(gameObject);
			return fsm;
		}
	}
}
