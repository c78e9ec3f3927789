using UnityEngine;

public class Hero : Character
{
	[SerializeField] private float lifeRegenRate;
	
	// Hit points regained per second while alive.
	public float LifeRegenRate
	{
		get { return lifeRegenRate; }
		set { lifeRegenRate = value; }
	}
	
	void FixedUpdate()
	{
		if (Hp > 0 && Hp < MaxHp)
		{
			Hp = Mathf.Min(MaxHp, Hp + lifeRegenRate * Time.deltaTime);
		}
	}
}
