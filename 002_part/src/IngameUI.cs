/*
 * Drives the in-game HUD. Each frame it picks which buttons, bars and readouts to show from the
 * interior component on the current level, then fills the energy bar, XP bar, level text and money
 * text from the save data and the current horse. One-shot flags on Game, set elsewhere, trigger
 * particle bursts, sounds, bar animations and blink coroutines, and are cleared here once used. A
 * static instance, set in Awake, lets ShowRewardedVideoButton store a flag that Update reads.
 */
using UnityEngine;
using System.Collections;

public class IngameUI : MonoBehaviour {
	private static IngameUI instance;

	public UIElement roundButtons;
	public UIButton backToFarmButton;
	public UIProgressBar energyBar;
	public UIProgressBar xpBar;
	public UITextField txtLevel;
	public UIButton hackCloseButton;

	public ParticleSystem energyParticlePrefab;
	public ParticleSystem xpParticlePrefab;

	private ParticleSystem energyParticle;
	private ParticleSystem xpParticle;

	public GUITexture horseTypeIcon;

	public UIElement moneyDisplay;
	public UITextField txtMoney;

	public AniOverlay xpBarAni;
	public AniOverlay energyBarAni;

	public GUITexture xpIcon;
	public GUITexture moneyIcon;

	public UIButton discountButton;
	public UIButton stableStoreButton;
	public UIButton farmStoreButton;
	public UIButton rewardedVideoButton;
	private bool m_ShowRewardedVideoButton;

	public UITextField txtDiscount;

	/// <summary>
	/// Starts very high so the first XP gain after loading never counts as a level-up; it is
	/// refreshed at the end of every Update that gets that far.
	/// </summary>
	private int lastLevel = 999999;

	private void Awake(){
		instance = this;
	}

	protected void Start(){
		energyParticle = SetupParticle (energyParticlePrefab);
		xpParticle = SetupParticle (xpParticlePrefab);
	}

	private ParticleSystem SetupParticle(ParticleSystem _prefab){
		ParticleSystem p = Object.Instantiate (_prefab) as ParticleSystem;
		p.Stop();
		KeepParticleAtCamera(p, _prefab);
		return p;
	}

	/// <summary>
	/// Parents the particle to the camera and uses the prefab's world position as a camera-local
	/// offset. It then moves the particle under this object's parent, which keeps its world
	/// position, so it no longer follows the camera. With no main camera it does nothing.
	/// </summary>
	private void KeepParticleAtCamera(ParticleSystem _p, ParticleSystem _prefab){
		if(_p == null || Camera.main == null) return;

		_p.transform.parent = Camera.main.transform;
		_p.transform.localPosition = _prefab.transform.position;
		_p.transform.localRotation = _prefab.transform.localRotation;
		_p.transform.parent = transform.parent;
	}

	public void Update(){
		if (Game.level == null) return;

		HouseInside inside = Game.level.GetComponent<HouseInside>();
		bool showCloseButton = inside != null && (inside is RidingHall || inside is SaddleHouse);
		BrinozaUtils.SetActiveRecursively(hackCloseButton.gameObject, showCloseButton);

		KeepParticleAtCamera (energyParticle, energyParticlePrefab);
		KeepParticleAtCamera (xpParticle, xpParticlePrefab);

		// With no interior component the player is on the farm. There the farm store button is
		// only ever hidden here, never shown again.
		if(inside == null){
			backToFarmButton.gameObject.SetActive(false);
			BrinozaUtils.SetActiveRecursively(roundButtons.gameObject, true);

			rewardedVideoButton.gameObject.SetActive(m_ShowRewardedVideoButton);
			
			stableStoreButton.gameObject.SetActive(false);
			if (Store.IngameStore.IsEverythingPurchased())
			{
				farmStoreButton.gameObject.SetActive(false);
			}
		}
		else{
			backToFarmButton.gameObject.SetActive(inside.showBackToFarmButton);
			BrinozaUtils.SetActiveRecursively(roundButtons.gameObject, inside.showMainMenuButton);

			bool showStats = inside.showProgressBars;
			// An open challenge results or overview popup in the riding hall forces the stats on,
			// whatever the hall's own setting.
			if(inside is RidingHall){
				Popup popup = Game.GetMenuController().GetPopup();
				if(popup != null){
					if(popup.type == PopupType.ChallengeResults || popup.type == PopupType.ChallengeOverview){
						showStats = true;
					}
				}
			}

			if (inside is Stable) 
			{
				if (Store.IngameStore.IsEverythingPurchased()) 
				{
					stableStoreButton.gameObject.SetActive(false);
				} else 
				{
					stableStoreButton.gameObject.SetActive(true);
				}
			} else {
				// The close button shown for the riding hall or saddle house replaces the
				// back-to-farm button.
				if(showCloseButton){
					backToFarmButton.gameObject.SetActive(false);
				}
				stableStoreButton.gameObject.SetActive(false);
			}


			BrinozaUtils.SetActiveRecursively(energyBar.gameObject, showStats);
			BrinozaUtils.SetActiveRecursively(xpBar.gameObject, showStats);
			BrinozaUtils.SetActiveRecursively(moneyDisplay.gameObject, showStats);
			txtLevel.gameObject.SetActive(showStats);
			txtMoney.gameObject.SetActive(showStats);

			// Returning here leaves any pending particle flags set, so they fire later, once the
			// stats are visible.
			if(!showStats) return;
		}

		

		if(Game.GetSaveData() == null || HorseManager.GetHorse() == null) return;

		SaveData saveData = Game.GetSaveData();

		float energy =  HorseManager.GetHorse().energy;
		energyBar.fill = energy/Horse.MAX_ENERGY;

		int xp = saveData.GetXp();
		int lvl = XP.GetLevelFromXp(xp);
		int minXP = XP.GetXpForLevel(lvl);
		int maxXP = XP.GetXpForLevel(lvl+1);

		// Fill is progress within the current level. For example, xp 150 between thresholds 100
		// and 300 gives 50/200 = 0.25.
		xpBar.fill = (float)(xp-minXP)/(float)(maxXP-minXP);

		txtLevel.SetText(lvl.ToString());
		txtMoney.SetText(saveData.GetMoney().ToString());


		int slot = HorseManager.GetHorse().slot;
		horseTypeIcon.texture = HorseManager.GetHorsePrefabForSlot(slot).iconTexture;

		if(Game.pendingMoneyParticle){
			Game.pendingMoneyParticle = false;
			StartCoroutine(BlinkMoneyIcon());
		}


		/*** DISCOUNT BUTTON - off ***/
		discountButton.gameObject.SetActive (false);


		// The flag is cleared only if the particle exists, so it stays pending until Start has
		// created it.
		if(Game.pendingEnergyParticle && energyParticle != null){
			energyParticle.Emit(1);
			Game.pendingEnergyParticle = false;

			SoundPlayer.Instance.Play(ESound.GainEnergy);

			// The bar overlay grows from zero width to the new fill.
			energyBarAni.startScale = new Vector2(0, 1);
			energyBarAni.endScale = new Vector2(energyBar.fill, 1);
			energyBarAni.PlayAni();
		}

		if(Game.pendingXPParticle && xpParticle != null){
			xpParticle.Emit(1);
			Game.pendingXPParticle = false;

			SoundPlayer.Instance.Play(ESound.GainXp);

			xpBarAni.startScale = new Vector2(0, 1);
			xpBarAni.endScale = new Vector2(xpBar.fill, 1);
			xpBarAni.PlayAni();

			// A level-up is detected only on a frame that consumes a pending XP particle, by
			// comparing with the level from the previous frame.
			if(lvl > lastLevel){
				StartCoroutine(BlinkLevelIcon());

				SoundPlayer.Instance.Play(ESound.LevelUp);

				xpParticle.Emit(10);
			}
		}

		lastLevel = lvl;
	}

	private IEnumerator BlinkMoneyIcon(){
		moneyIcon.enabled = false;
		txtMoney.enabled = false;
		
		// Starting hidden, 13 toggles 0.25 s apart end on visible after about 3.25 s. The final
		// assignments also restore visibility.
		for(int i=0; i<13; i++){
			moneyIcon.enabled = !moneyIcon.enabled;
			txtMoney.enabled = !txtMoney.enabled;
			yield return new WaitForSeconds(.25f);
		}
		
		moneyIcon.enabled = true;
		txtMoney.enabled = true;
	}

	private IEnumerator BlinkLevelIcon(){
		this.xpIcon.enabled = false;
		
		for(int i=0; i<13; i++){
			this.xpIcon.enabled = !this.xpIcon.enabled;
			yield return new WaitForSeconds(.25f);
		}
		
		this.xpIcon.enabled = true;
	}

	/// <summary>
	/// Stopping the coroutines mid-blink could leave icons hidden, so they are re-enabled here.
	/// </summary>
	private void OnDisable(){
		StopAllCoroutines();
		xpIcon.enabled = true;
		moneyIcon.enabled = true;
		txtMoney.enabled = true;
	}

	public static void ShowRewardedVideoButton(bool _show) {
		if(_show)
			Debug.Log("Rewarded Video: ShowRewardedVideoButton show");
		else
			Debug.Log("Rewarded Video: ShowRewardedVideoButton hide");
	    // Requires Awake to have run. The flag only takes effect on the farm, where Update applies
	    // it.
	    instance.m_ShowRewardedVideoButton = _show;
	}
}
