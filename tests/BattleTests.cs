/*
 * Drives the battle code by hand. Each test boots the battle level, builds units with Spawn, wraps
 * one FSM action with Play, and then calls that action's steps directly while EngineLoop.Step
 * advances the scene's time. Results are read from the Fsm's LastEvent, which keeps the last event
 * sent until another replaces it: a null means nothing was sent since that Fsm was made, and a
 * repeated event may be a leftover. FixedUpdate reaches an action only after the action has set
 * HandleFixedUpdate on its Fsm. Units are moved through their root, the parent of the body that
 * holds the Character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static TestScene;

// The battle: units and their actions driven by the AI actions, the GameCore managers, items and the camera.
public class BattleTests
{
	const float Frame = TestScene.Frame;
	/// <summary>
	/// Assert.Same compares by reference, so each test must hand these exact instances to the
	/// action it checks.
	/// </summary>
	static readonly FsmEvent Heal = new FsmEvent("Heal"), Cool = new FsmEvent("Cool"), NoTargets = new FsmEvent("None"), Melee = new FsmEvent("Melee"),
		Ranged = new FsmEvent("Ranged"), Mighty = new FsmEvent("Mighty"), Power = new FsmEvent("Power"), Forward = new FsmEvent("Fwd"),
		Backward = new FsmEvent("Back"), StepBack = new FsmEvent("Step"), Go = new FsmEvent("Go"), Other = new FsmEvent("Other");

	#region scene
	// The Manager object, in the battle level, with the selected hero's profile in the given mode.
	static UserProfile Boot(GamePlayMode mode)
	{
		TestScene.Boot();
		TestScene.Load(Scene.PlayGame);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.GameMode = mode;
		return profile;
	}

	// The battle scene's GameCore: a stage of 3 floors of 400 on a 720-wide background (x from -360 to 360).
	static GameObject GameCore()
	{
		return Obj("GameCore", null, typeof(EnvManager), typeof(UnitManager), typeof(LevelManager), typeof(MPGenerator), typeof(ItemManager));
	}

	// A unit as its prefab holds it: a root placed on the stage, and under it the body with the character and its actions.
	static T Spawn<T>(Vector3 at, params Type[] actions) where T : Character
	{
		GameObject root = new GameObject(typeof(T).Name);
		GameObject body = Obj("Body", root, typeof(SkeletonAnimation), typeof(Collider));
		root.transform.localPosition = at;
		// Actions are added before the character, so GetComponents lists them ahead of it in this
		// order. The character is returned, and tests reach the root through its transform.parent.
		foreach (Type action in actions) body.AddComponent(action);
		return body.AddComponent<T>();
	}

	// The FSM's part: the action in a state of an FSM owned by the unit's body.
	static A Play<A>(A action, Component owner) where A : FsmStateAction
	{
		// Each call makes a new Fsm, so LastEvent starts null and no int variables are held yet.
		// Awake then runs, as it would before the state is first entered.
		action.Fsm = new Fsm(owner.gameObject);
		action.Awake();
		return action;
	}

	static FsmEvent Enter(FsmStateAction action)
	{
		action.OnEnter();
		// LastEvent is not cleared between calls, so an action that sends nothing returns whatever
		// was last sent to this Fsm.
		return action.Fsm.LastEvent;
	}

	// PlayMaker calls OnFixedUpdate only on an FSM whose actions asked for it.
	static FsmEvent FixedUpdate(FsmStateAction action)
	{
		if (action.Fsm.HandleFixedUpdate) action.OnFixedUpdate();
		return action.Fsm.LastEvent;
	}

	static void FixedFrames(FsmStateAction action, float seconds)
	{
		// Runs seconds/Frame frames, rounded to the nearest whole. Each frame is an engine step
		// followed by the action's fixed update, so the scene's scripts and the action advance in
		// step.
		for (int i = 0; i < Mathf.RoundToInt(seconds / Frame); i++)
		{
			EngineLoop.Step(Frame);
			FixedUpdate(action);
		}
	}

	// An object kept out of the scene, as a prefab is.
	static GameObject Prefab(string name, params Type[] types)
	{
		return Obj(name, Prefabs(), types);
	}
	#endregion

	[Fact]
	public void CheckTargetHealsWhenNeededAndReadyElseWaits()
	{
		Boot(GamePlayMode.PVE);
		Character healer = Spawn<Character>(Vector3.zero, typeof(HealingSpell));
		Character ally = Spawn<Character>(Vector3.zero);
		ally.MaxHp = 100; ally.Hp = 50;
		HealingSpell spell = healer.GetComponent<HealingSpell>();
		spell.interval = 2f;
		spell.Target = ally;
		CheckTarget check = Play(new CheckTarget { healingEvent = Heal, cooldownEvent = Cool, noTargetsEvent = NoTargets }, healer);

		// Before any cooldown is run the spell is expected not to be ready, so the ally at 50 of
		// 100 Hp gives Cool. CoolDown(2f) covers the 2 s interval and Heal follows, and an ally at
		// full Hp gives NoTargets.
		Assert.Same(Cool, Enter(check));
		spell.CoolDown(2f);
		Assert.Same(Heal, Enter(check));
		ally.Hp = 100;
		Assert.Same(NoTargets, Enter(check));

		// Once an enemy's melee attack targets the healer, the ally at full Hp gives Cool rather
		// than NoTargets, and clearing the spell's target keeps it at Cool.
		Spawn<Character>(Vector3.zero, typeof(MeleeAttack)).GetComponent<MeleeAttack>().Target = healer;
		Assert.Same(Cool, Enter(check));
		spell.ClearTarget();
		Assert.Same(Cool, Enter(check));
	}

	[Fact]
	public void CheckTargetChoosesMightyPowerMeleeElseRanged()
	{
		Boot(GamePlayMode.PVE);
		Character enemy = Spawn<Character>(Vector3.zero);
		Character unit = Spawn<Character>(Vector3.zero, typeof(MightyAttack), typeof(PowerAttack), typeof(MeleeAttack), typeof(RangedAttack), typeof(IdleAction));
		// Every action gets the enemy and is cooled for its own interval, so each one is ready;
		// only the idle action is then left without a target.
		foreach (UnitAction action in unit.GetComponents<UnitAction>())
		{
			action.Target = enemy;
			action.CoolDown(action.interval);
		}
		unit.GetComponent<IdleAction>().ClearTarget();
		CheckTarget check = Play(new CheckTarget { cooldownEvent = Cool, noTargetsEvent = NoTargets, meleeAttackEvent = Melee,
			mightyAttackEvent = Mighty, powerAttackEvent = Power, rangedAttackEvent = Ranged }, unit);

		// Actions are tried in the order mighty, power, melee, ranged. Each step here takes one
		// action out, by checkAirUnit or by ResetCooldown, and the next in line answers.
		Assert.Same(Mighty, Enter(check));
		Set(unit.GetComponent<MightyAttack>(), "checkAirUnit", true);
		Assert.Same(Power, Enter(check));
		unit.GetComponent<PowerAttack>().ResetCooldown();
		Assert.Same(Melee, Enter(check));
		unit.GetComponent<MeleeAttack>().ResetCooldown();
		// With melee still targeted but cooling, Cool comes back even though ranged is ready; only
		// clearing the melee target lets Ranged through.
		Assert.Same(Cool, Enter(check));
		unit.GetComponent<MeleeAttack>().ClearTarget();
		Assert.Same(Ranged, Enter(check));
		unit.GetComponent<RangedAttack>().ResetCooldown();
		Assert.Same(Cool, Enter(check));

		// With no action targeted NoTargets is sent, but a target on the idle action alone is
		// enough to turn that into Cool.
		foreach (UnitAction action in unit.GetComponents<UnitAction>()) action.ClearTarget();
		Assert.Same(NoTargets, Enter(check));
		unit.GetComponent<IdleAction>().Target = enemy;
		Assert.Same(Cool, Enter(check));
	}

	[Fact]
	public void CheckTargetDecidesOnEntryExceptInPvp()
	{
		foreach (GamePlayMode mode in new[] { GamePlayMode.PVE, GamePlayMode.FakePVP, GamePlayMode.PVP })
		{
			Boot(mode);
			Character unit = Spawn<Character>(Vector3.zero, typeof(MeleeAttack));
			MeleeAttack melee = unit.GetComponent<MeleeAttack>();
			melee.Target = Spawn<Character>(Vector3.zero);
			melee.CoolDown(melee.interval);
			CheckTarget check = Play(new CheckTarget { meleeAttackEvent = Melee }, unit);

			// In PVP the entry sends nothing and the choice comes from the fixed update. In the
			// other modes the entry already sends Melee, which stays as LastEvent, so the
			// fixed-update check there does not show a second send.
			Assert.Equal(mode == GamePlayMode.PVP ? null : Melee, Enter(check));
			Assert.Same(Melee, FixedUpdate(check));
		}
	}

	[Fact]
	public void CheckFakeHeroTargetBacksAttacksOrGoesForward()
	{
		Boot(GamePlayMode.FakePVP);
		GameCore();
		Character hero = Spawn<Character>(Vector3.zero, typeof(MeleeAttack), typeof(RangedAttack));
		GameObject root = hero.transform.parent.gameObject;
		Vision vision = new GameObject("Vision").AddComponent<Vision>();
		vision.transform.parent = root.transform;
		Character enemy = Spawn<Character>(Vector3.zero);
		enemy.gameObject.tag = "Enemy";
		// Root and vision are passed as FsmOwnerDefault values, so the action can work on them
		// rather than on the FSM's owner, the hero's body.
		CheckFakeHeroTarget check = Play(new CheckFakeHeroTarget { root = new FsmOwnerDefault { GameObject = root },
			visionObject = new FsmOwnerDefault { GameObject = vision.gameObject }, cooldownEvent = Cool, meleeAttackEvent = Melee,
			rangedAttackEvent = Ranged, goForwardEvent = Forward, goBackwardEvent = Backward, stepBackwardEvent = StepBack }, hero);
		// OnEnter is called once up front; every later decision is read from fixed updates.
		check.OnEnter();
		MeleeAttack melee = hero.GetComponent<MeleeAttack>();
		RangedAttack ranged = hero.GetComponent<RangedAttack>();

		// With nothing in sight and no targets the hero goes Forward. An Enemy-tagged collider
		// entering the vision trigger turns it Backward.
		Assert.Same(Forward, FixedUpdate(check));
		vision.SendMessage("OnTriggerEnter", enemy.collider);
		Assert.Same(Backward, FixedUpdate(check));
		vision.SendMessage("OnTriggerExit", enemy.collider);
		melee.Target = enemy;
		// At x 0 a melee target still gives Backward. At x 360, the right edge of the 720-wide
		// background, the same target gives Cool until the melee is cooled, and then Melee.
		Assert.Same(Backward, FixedUpdate(check));
		root.transform.localPosition = new Vector3(360, 0, 0);
		Assert.Same(Cool, FixedUpdate(check));
		melee.CoolDown(melee.interval);
		Assert.Same(Melee, FixedUpdate(check));
		melee.ClearTarget();
		// A ranged target that is not ready gives StepBack rather than Cool; once cooled it gives
		// Ranged.
		ranged.Target = enemy;
		Assert.Same(StepBack, FixedUpdate(check));
		ranged.CoolDown(ranged.interval);
		Assert.Same(Ranged, FixedUpdate(check));
	}

	[Fact]
	public void CheckMarkerAndCheckNeedMove()
	{
		Boot(GamePlayMode.PVE);
		Character summoner = Spawn<Character>(new Vector3(300, 0, 0), typeof(SummoningSpell));
		// The marker is a new object at the origin, 300 to the left of the summoner.
		Set(summoner.GetComponent<SummoningSpell>(), "marker", new GameObject("Marker").transform);
		CheckMarker marker = Play(new CheckMarker { summoningEvent = Go }, summoner);
		// At 300 away the entry sends nothing. Moved to x 5, the fixed update sends Go and marks
		// the action finished.
		Assert.Null(Enter(marker));
		summoner.transform.parent.localPosition = new Vector3(5, 0, 0);
		Assert.Same(Go, FixedUpdate(marker));
		Assert.True(marker.Finished);

		Character unit = Spawn<Character>(Vector3.zero);
		// With yesOrNo true, Go is sent when the unit has a move direction and is not playing
		// Knockdown. No direction, or Knockdown, sends nothing, while Walk sends Go.
		CheckNeedMove needMove = Play(new CheckNeedMove { yesOrNo = true, sendEvent = Go }, unit);
		Assert.Null(Enter(needMove));
		unit.MoveDirection = Character.Direction.Forward;
		unit.CharAnimation.animationName = "Knockdown";
		Assert.Null(Enter(needMove));
		unit.CharAnimation.animationName = "Walk";
		Assert.Same(Go, Enter(needMove));

		// With yesOrNo false the check is inverted: moving and walking sends nothing, while no
		// direction, here with Knockdown playing, sends Go.
		CheckNeedMove noMove = Play(new CheckNeedMove { yesOrNo = false, sendEvent = Go }, unit);
		Assert.Null(Enter(noMove));
		unit.MoveDirection = Character.Direction.None;
		unit.CharAnimation.animationName = "Knockdown";
		Assert.Same(Go, Enter(noMove));
	}

	[Fact]
	public void CheckVisibilityAndCheckUnitVisibility()
	{
		Boot(GamePlayMode.PVE);
		Character unit = Spawn<Character>(Vector3.zero);
		Renderer renderer = unit.gameObject.AddComponent<Renderer>();
		CheckVisibility check = Play(new CheckVisibility { visibleEvent = Go, invisibleEvent = Other }, unit);
		CheckUnitVisibility checkUnit = Play(new CheckUnitVisibility { visibleEvent = Go, invisibleEvent = Other }, unit);

		// CheckVisibility follows the renderer's enabled flag. CheckUnitVisibility still gives Go
		// with the renderer off and changes only when the character's IsVisible is cleared.
		Assert.Same(Go, Enter(check));
		renderer.enabled = false;
		Assert.Same(Other, Enter(check));
		Assert.Same(Go, Enter(checkUnit));
		unit.IsVisible = false;
		Assert.Same(Other, Enter(checkUnit));
	}

	[Fact]
	public void CoolDownActionsAndCountdown()
	{
		Boot(GamePlayMode.PVE);
		FsmStateAction[] coolers = { new CoolDownMeleeAttack(), new CoolDownRangedAttack(), new CoolDownPowerAttack(),
			new CoolDownMightyAttack(), new CoolDownHealingSpell(), new CoolDownBossAction() };
		Type[] attacks = { typeof(MeleeAttack), typeof(RangedAttack), typeof(PowerAttack), typeof(MightyAttack), typeof(HealingSpell), typeof(BossAction) };
		// Each cool-down action is paired with the unit action of the same kind and a 0.5 s
		// interval. After 0.4 s of fixed frames the unit action is not ready; after 0.6 s it is.
		for (int i = 0; i < coolers.Length; i++)
		{
			UnitAction attack = (UnitAction)Spawn<Character>(Vector3.zero, attacks[i]).GetComponent(attacks[i]);
			attack.interval = 0.5f;
			Play(coolers[i], attack).OnEnter();
			FixedFrames(coolers[i], 0.4f);
			Assert.False(attack.CanAttack, attacks[i].Name);
			FixedFrames(coolers[i], 0.2f);
			Assert.True(attack.CanAttack, attacks[i].Name);
		}

		// The wait falls between 0.5 and 1 s. The first 14 updates are expected to send nothing,
		// and Go is expected by the 31st update at the latest.
		CountdownAction countdown = new CountdownAction { minTime = 0.5f, maxTime = 1f, sendEvent = Go };
		countdown.Fsm = new Fsm(new GameObject("FSM"));
		countdown.OnEnter();
		for (int i = 0; i < 14; i++) { EngineLoop.Step(Frame); countdown.OnUpdate(); }
		Assert.Null(countdown.Fsm.LastEvent);
		for (int i = 0; i < 17; i++) { EngineLoop.Step(Frame); countdown.OnUpdate(); }
		Assert.Same(Go, countdown.Fsm.LastEvent);

		// With minTime above maxTime the action finishes at once. It shares the first Fsm, whose
		// LastEvent is already Go, so only Finished is checked.
		CountdownAction never = new CountdownAction { minTime = 2f, maxTime = 1f, sendEvent = Go };
		never.Fsm = countdown.Fsm;
		never.OnEnter();
		Assert.True(never.Finished);
	}

	[Fact]
	public void DrainMPCountsHitsDrainsMpAndSendsTailEffects()
	{
		Boot(GamePlayMode.PVE);
		UnitManager units = GameCore().GetComponent<UnitManager>();
		// The home portal at x -300 and the boss at (200, 400) fix where the tail effects start
		// and where they aim.
		units.HomePortal = Spawn<Character>(new Vector3(-300, 0, 0));
		Character boss = Spawn<Character>(new Vector3(200, 400, 0));
		boss.SummonKey = "B01";
		boss.SummonLevel = 1;
		FsmOwnerDefault owner = new FsmOwnerDefault { GameObject = boss.gameObject };
		DrainMP drain = Play(new DrainMP { gameObject = owner, sendAttackEvent = Go, sendSwapFloorEvent = Other, isEffect = false }, boss);
		// Starting from HitCount -1, entry sets it to 2.
		drain.Fsm.GetFsmInt("HitCount").Value = -1;

		drain.OnEnter();
		Assert.Equal(2, drain.Fsm.GetFsmInt("HitCount").Value);
		// No event arrives within 3.9 s. Within 4 more frames Go is sent and player MP falls by
		// 10% of its value just before the sending fixed update, which is why mp is sampled every
		// frame.
		FixedFrames(drain, 3.9f);
		Assert.Null(drain.Fsm.LastEvent);
		float mp = 0;
		for (int i = 0; i < 4; i++) { EngineLoop.Step(Frame); mp = MPGenerator.PlayerMP; drain.OnFixedUpdate(); }
		Assert.Equal(mp * 0.9f, MPGenerator.PlayerMP, 3);
		Assert.Same(Go, drain.Fsm.LastEvent);

		// From 2, the next two entries give 1 and then 0, each sending Go. The entry after 0 sends
		// the swap-floor event and sets HitCount back to -1.
		drain.OnEnter();
		drain.OnEnter();
		Assert.Equal(0, drain.Fsm.GetFsmInt("HitCount").Value);
		Assert.Same(Go, drain.Fsm.LastEvent);
		drain.OnEnter();
		Assert.Same(Other, drain.Fsm.LastEvent);
		Assert.Equal(-1, drain.Fsm.GetFsmInt("HitCount").Value);

		GameObject effect = Prefab("Effect", typeof(TailTargetEffect));
		// An empty FsmOwnerDefault is given here, and the FSM's owner is the boss body. With
		// isEffect set, entry spawns three tail effects from the prefab.
		DrainMP tails = new DrainMP { gameObject = new FsmOwnerDefault(), isEffect = true, effectPrefab = effect, Fsm = drain.Fsm };
		tails.Awake();
		tails.OnEnter();
		UnityEngine.Object[] flying = UnityEngine.Object.FindObjectsOfType(typeof(TailTargetEffect));
		Assert.Equal(3, flying.Length);
		// Each tail starts at the portal's root raised by 50, (-300, 50), and aims at the boss's
		// root raised by 50, (200, 450). Their delays are 0.15, 0.3 and 0.45 s.
		foreach (TailTargetEffect tail in flying)
			Assert.Equal(new[] { -300f, 50f, 200f, 450f }, new[] { tail.transform.position.x, tail.transform.position.y, tail.TargetPosition.x, tail.TargetPosition.y });
		Assert.Equal(new[] { 0.15f, 2 * 0.15f, 3 * 0.15f }, Array.ConvertAll(flying, tail => ((TailTargetEffect)tail).Delay));
		// After 6 frames the tail with the longest delay is expected to be still at its start. 30
		// frames later all tails are gone, and HitCount is left at -1.
		EngineLoop.Run(6, Frame);
		Assert.Equal(new Vector3(-300, 50, 0), ((TailTargetEffect)flying[2]).transform.position);
		EngineLoop.Run(30, Frame);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(TailTargetEffect)));
		Assert.Equal(-1, drain.Fsm.GetFsmInt("HitCount").Value);
	}

	[Fact]
	public void FloorAttackLoopsUpFromTheHerosFloorThenIdles()
	{
		Boot(GamePlayMode.PVE);
		GameCore().GetComponent<UnitManager>().SummonedHero = Spawn<Hero>(new Vector3(-100, 400, 0));
		Character boss = Spawn<Character>(new Vector3(500, 0, 0), typeof(BossAction));
		BossAction action = boss.GetComponent<BossAction>();
		Set(action, "chaseHeroFloor", true);
		action.CoolDown(action.interval);
		FloorAttack attack = new FloorAttack();
		attack.center = true;
		attack.LoopToUpperFloor = true;
		attack.sendIdleEvent = Go;
		Play(attack, boss);
		Transform root = boss.transform.parent;
		// Awake alone has moved the root from (500, 0, 0) to (-3000, 50, -200), off the stage.
		Assert.Equal(new Vector3(-3000, 50, -200), root.localPosition);

		// The first entry centres the root at x 0 on the hero's floor, y 400, and counts one loop,
		// and OnExit sends nothing. The next entry climbs one floor to 800, the top of the 3
		// floors, sends the idle event and leaves the boss action unable to attack.
		attack.OnEnter();
		Assert.Equal(new Vector3(0, 400, -200), root.localPosition);
		Assert.Equal(1, attack.loopCount);
		attack.OnExit();
		Assert.Null(attack.Fsm.LastEvent);
		attack.OnEnter();
		Assert.Equal(new Vector3(0, 800, -200), root.localPosition);
		Assert.Same(Go, attack.Fsm.LastEvent);
		Assert.False(action.CanAttack);
		// Exiting after the top floor clears startLoop.
		attack.OnExit();
		Assert.False(attack.startLoop);
	}

	[Fact]
	public void BossGoToHellPlacesTheBossThenDies()
	{
		Boot(GamePlayMode.PVE);
		GameCore().GetComponent<UnitManager>().SummonedHero = Spawn<Hero>(new Vector3(-100, 400, 0));
		// dieInHeroFloor drops the boss to x 0 on the hero's floor (400). With neither flag set it
		// goes to the bottom floor (0). useLastStand leaves it where it stood. In all three cases
		// z stays 5.
		Vector3[] expected = { new Vector3(0, 400, 5), new Vector3(0, 0, 5), new Vector3(200, 800, 5) };
		for (int i = 0; i < 3; i++)
		{
			Character boss = Spawn<Character>(new Vector3(200, 800, 5));
			BossGoToHell die = Play(new BossGoToHell { dieInHeroFloor = i == 0, useLastStand = i == 2, deadDuration = 1f }, boss);
			die.OnEnter();
			Transform root = boss.transform.parent;
			Assert.Equal(expected[i], root.localPosition);
			// With a 1 s deadDuration the root is expected to survive 27 frames and to be
			// destroyed by 32. The == null check uses Unity's equality, which treats a destroyed
			// object as null.
			EngineLoop.Run(27, Frame);
			Assert.True(root != null);
			EngineLoop.Run(5, Frame);
			Assert.True(root == null);
		}
	}

	[Fact]
	public void AccumulateRangedComboDestoryItemAndInitGame()
	{
		Boot(GamePlayMode.PVE);
		Character unit = Spawn<Character>(Vector3.zero, typeof(RangedAttack));
		AccumulateRangedCombo combo = Play(new AccumulateRangedCombo(), unit);
		// Two entries raise the ranged Combo to 2, and the third wraps it to 0.
		combo.OnEnter();
		combo.OnEnter();
		Assert.Equal(2, unit.GetComponent<RangedAttack>().Combo);
		combo.OnEnter();
		Assert.Equal(0, unit.GetComponent<RangedAttack>().Combo);

		Item item = new GameObject("Item").AddComponent<Item>();
		// item == null holds once the object is destroyed, because Unity's equality treats
		// destroyed objects as null.
		Play(new DestoryItem(), item).OnEnter();
		Assert.True(item == null);

		Assert.Same(Go, Enter(Play(new InitGame { sendEvent = Go }, unit)));
	}

	// The item bar: an "ItemControl" object whose buttons, listed out of order, have slots 1 and 0.
	static SlotItemButton[] ItemBar()
	{
		GameObject bar = new GameObject("ItemControl");
		SlotItemButton[] buttons = new SlotItemButton[2];
		// Slot 1 is built first, so its button comes ahead of slot 0 in the bar's hierarchy. Each
		// button's lock icon is its frame's sprite, and its cooldown layer is a CoolDown child.
		for (int slot = 1; slot >= 0; slot--)
		{
			GameObject frame = Obj("Frame" + slot, bar, typeof(UISprite));
			GameObject go = Obj("Slot" + slot, frame, typeof(Collider), typeof(UISprite));
			buttons[slot] = Add<SlotItemButton>(go, "slotIndex", slot, "itemIcon", go.GetComponent<UISprite>(), "lockIcon", frame.GetComponent<UISprite>(),
				"coolDownLayer", Child<UISprite>(go, "CoolDown"));
		}
		return buttons;
	}

	[Fact]
	public void ItemSetupGivesTheModesSlotItemsAndLocksTheRest()
	{
		foreach (GamePlayMode mode in new[] { GamePlayMode.PVE, GamePlayMode.PVP })
		{
			UserProfile profile = Boot(mode);
			profile.SlotItemKey[0] = new List<string> { "I01" };
			profile.SlotItemKey[1] = new List<string> { "I02", "I01" };
			SlotItemButton[] buttons = ItemBar();
			// PVE takes items from SlotItemKey[0] and PVP from SlotItemKey[1]. The PVE list holds
			// one item, so slot 1 is locked: the frame sprite is shown and the slot object is
			// inactive. PVP fills both slots in list order.
			Play(new ItemSetup(), buttons[0]).OnEnter();

			Assert.Equal(mode == GamePlayMode.PVE ? "I01" : "I02", buttons[0].ItemKey);
			// The icon's sprite name is icon_item followed by the item key.
			Assert.Equal(mode == GamePlayMode.PVE ? "icon_itemI01" : "icon_itemI02", buttons[0].GetComponent<UISprite>().spriteName);
			Assert.Equal(mode == GamePlayMode.PVE ? null : "I01", buttons[1].ItemKey);
			Assert.Equal(mode == GamePlayMode.PVE, buttons[1].transform.parent.GetComponent<UISprite>().enabled);
			Assert.Equal(mode != GamePlayMode.PVE, buttons[1].gameObject.activeInHierarchy);
		}
	}

	[Fact]
	public void ItemControlUsesTakesAndCoolsDown()
	{
		UserProfile profile = Boot(GamePlayMode.PVE);
		profile.SlotItemKey[0] = new List<string> { "I01", "I02" };
		profile.InGameItemQty["I01"] = 1;
		profile.InGameItemQty["I02"] = 2;
		GameObject core = GameCore();
		SlotItemButton[] buttons = ItemBar();
		Play(new ItemSetup(), core.transform).OnEnter();
		ItemControl control = Play(new ItemControl { itemMgrObject = new FsmOwnerDefault() }, core.transform);
		control.OnEnter();
		FixedFrames(control, Frame);
		Assert.True(buttons[0].collider.enabled && buttons[1].collider.enabled);

		// Clicking slot 0 spawns an Item under the GameCore with key I01 and sender Host, uses up
		// the one I01, and starts a 3 s cooldown that applies to both slots.
		buttons[0].SendMessage("OnClick");
		Item used = core.GetComponentInChildren<Item>();
		Assert.Equal("I01", used.ItemKey);
		Assert.Equal("Host", used.Args[ItemArgsKey.EventSender]);
		Assert.Equal(0, profile.InGameItemQty["I01"]);
		Assert.Equal(3f, control.ItemCoolDown);
		// Halfway through, slot 1's collider is off and its CoolDown layer is scaled to 0.5 in y
		// (1.5 of 3 s left). A click that reaches the button anyway is refused, leaving 2 of I02.
		FixedFrames(control, 1.5f);
		Assert.False(buttons[1].collider.enabled);
		Assert.Equal(0.5f, buttons[1].transform.Find("CoolDown").localScale.y, 1);
		buttons[1].SendMessage("OnClick");
		Assert.Equal(2, profile.InGameItemQty["I02"]);

		// After 3.1 s slot 1 is usable again. Slot 0 stays off because no I01 is left, and
		// clicking it adds no second Item.
		FixedFrames(control, 1.6f);
		Assert.True(buttons[1].collider.enabled);
		Assert.False(buttons[0].collider.enabled);
		buttons[0].SendMessage("OnClick");
		Assert.Single(core.GetComponentsInChildren<Item>());
	}

	// The camera of the battle scene, with the hero summoned at the given height on a stage 1200 high.
	static CameraMovePortrait Camera(UILayout layout, float heroY, out Hero hero)
	{
		Boot(GamePlayMode.PVE);
		Manager.UserProfileManager.LayoutSetting = layout;
		GameObject core = GameCore();
		hero = Spawn<Hero>(new Vector3(0, heroY, 0));
		core.GetComponent<UnitManager>().SummonedHero = hero;
		return Obj("Camera", null, typeof(Camera)).AddComponent<CameraMovePortrait>();
	}

	[Fact]
	public void CameraTakesTheHerosStageBoundsForItsLayoutFollowsWithinThemAndChangesTarget()
	{
		int screenHeight = Screen.height;
		// height is the world height the screen shows when 720 units fill its width. For example,
		// on a 720×1280 screen it is 1280, and the PhoneLeft top bound below is 1200 - 640 + 110 =
		// 670.
		float height = Screen.height * 720f / Screen.width;
		Hero hero;
		CameraMovePortrait camera = Camera(UILayout.PhoneLeft, 2000, out hero);
		EngineLoop.Run(150, Frame);
		// PhoneLeft lets the view reach 110/1280 of its height past the stage top and 158/1280
		// below its bottom, however far past the stage the hero goes.
		Assert.Equal(1200 - height / 2 + 110 * height / 1280, camera.transform.position.y, 1);
		hero.transform.parent.localPosition = new Vector3(0, -500, 0);
		EngineLoop.Run(150, Frame);
		Assert.Equal(height / 2 - 158 * height / 1280, camera.transform.position.y, 1);

		// Tablet01 lets the view go 300/1280 of its height below the stage but not past its top.
		// After a single frame the camera is already at the bottom bound.
		camera = Camera(UILayout.Tablet01, 0, out hero);
		EngineLoop.Step(Frame);
		Assert.Equal(height / 2 - 300 * height / 1280, camera.transform.position.y, 1);
		hero.transform.parent.localPosition = new Vector3(0, 2000, 0);
		EngineLoop.Run(150, Frame);
		Assert.Equal(1200 - height / 2, camera.transform.position.y, 1);
		try
		{
			// Screen is shared static state, so its height is restored in finally. With a height
			// of 600 the bound is recomputed from the new view height.
			Screen.height = 600;
			EngineLoop.Run(150, Frame);
			Assert.Equal(1200 - 600 * 720f / Screen.width / 2, camera.transform.position.y, 1);
		}
		finally
		{
			Screen.height = screenHeight;
		}
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(0, 700, 0);
		// A target at y 700 lies inside the bounds, so the camera settles exactly on its height.
		camera.ChangeTarget(target);
		EngineLoop.Run(150, Frame);
		Assert.Equal(700, camera.transform.position.y, 1);
	}
}
