/*
 * Drives one minigame button's state every frame from the player's XP and from the current horse's
 * cooldown for that minigame. Start caches the horse's MinigameInfo and the matching variation
 * from the stable's stroke prefab. Update disables the button and hides the bar when XP is too
 * low. It disables the button and shows the bar as a cooldown while cooldownSeconds is positive,
 * and otherwise enables the button again.
 */
using UnityEngine;

public class MinigameButton : MonoBehaviour
{
	public MinigameType minigameType;

	private UIButton uiButton;

	private MinigameInfo minigameInfo;

	private UIProgressBar bar;

	private MinigameVariation variation;

	private void Start()
	{
		uiButton = GetComponent<UIButton>();
		Horse horse = HorseManager.GetHorse();
		minigameInfo = MinigameInfo.GetMinigameInfo(minigameType, horse);
		bar = GetComponentInChildren<UIProgressBar>();
		Stable stable = Game.level.GetComponent<Stable>();
		StrokeMinigame strokeGame = stable.strokePrefab.GetComponent<StrokeMinigame>();
		variation = strokeGame.GetVariation(minigameType);
	}

	private void Update()
	{
		if (!HasEnoughXP())
		{
			uiButton.SetState(ButtonState.Disabled);
			if (bar != null)
			{
				BrinozaUtils.SetActiveRecursively(bar.gameObject, false);
			}
		}
		else if (minigameInfo.cooldownSeconds > 0f)
		{
			uiButton.SetState(ButtonState.Disabled);
			if (bar != null)
			{
				UpdateCooldownBar();
				BrinozaUtils.SetActiveRecursively(bar.gameObject, true);
			}
		}
		else
		{
			// Only a Disabled button is reset to Idle, so any other state the button is in is
			// kept.
			if (uiButton.GetState() == ButtonState.Disabled)
			{
				uiButton.SetState(ButtonState.Idle);
			}
			if (bar != null)
			{
				BrinozaUtils.SetActiveRecursively(bar.gameObject, false);
			}
			// Clamps a zero or negative remaining cooldown to exactly zero.
			minigameInfo.cooldownSeconds = 0f;
		}
	}

	private void UpdateCooldownBar()
	{
		// Fill is remaining time over full cooldown; for example, 30 of 120 seconds left gives
		// 0.25.
		float fill = minigameInfo.cooldownSeconds / variation.cooldownSeconds;
		bar.fill = fill;
	}

	private bool HasEnoughXP()
	{
		int xp = Game.GetSaveData().GetXp();
		if (variation == null)
		{
			// A missing variation counts as not enough XP, which keeps the button disabled.
			Debug.LogError("cannot get required xp because the variation does not exist for minigametype: " + minigameType);
			return false;
		}
		return xp >= variation.requiredXP;
	}
}
