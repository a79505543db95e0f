/*
 * Shows a text popup with one of four NPC portraits, used for minigame intro messages and for
 * announcing pending achievements. ShowPopup asks the menu controller to open the InfoText popup
 * and returns its component. ShowMinigameMessage also pauses the stroke minigame, and OnCloseSelf
 * re-enables it. ShowAchievementsIfRequired reuses an already open popup when there is one;
 * AchievementStuff then shows the first pending achievement after a short wait and clears the
 * whole pending list.
 */
using System.Collections;
using UnityEngine;

public class InfoTextPopup : MonoBehaviour
{
	public delegate void Del();

	private StrokeMinigame strokeGame;

	[HideInInspector]
	public Del callback;

	public GUITexture portrait;

	public Texture2D portraitStable;

	public Texture2D portraitRiding;

	public Texture2D portraitSaddleHouse;

	public Texture2D portraitFarm;

	public UITextField text;

	public AchievementElement elementPrefab;

	public Transform achievementContainer;

	public static InfoTextPopup ShowPopup()
	{
		MenuController menuController = Game.GetMenuController();
		menuController.ShowPopup(PopupType.InfoText, PopupBehavior.ReopenIfAlreadyPresent);
		return menuController.GetPopup().GetComponent<InfoTextPopup>();
	}

	public void Setup(Portrait _portrait, string _locaId)
	{
		text.SetLocalizedText(_locaId);
		SetPortrait(_portrait);
	}

	public static void ShowMinigameMessage()
	{
		InfoTextPopup infoTextPopup = ShowPopup();
		infoTextPopup.strokeGame = (StrokeMinigame)UnityEngine.Object.FindObjectOfType(typeof(StrokeMinigame));
		infoTextPopup.strokeGame.enabled = false;
		MinigameType minigameType = infoTextPopup.strokeGame.currentVariation.minigameType;
		// The id is built from the enum value's name, so a minigame type named X gives
		// "NPC_MinigameX".
		string locaId = "NPC_Minigame" + minigameType;
		infoTextPopup.Setup(Portrait.Stable, locaId);
	}

	public static void ShowAchievementsIfRequired()
	{
		AchievementSystem instance = AchievementSystem.GetInstance();
		if (instance.pendingIds.Count == 0)
		{
			Debug.Log("no new achievements - popup is not necessary");
			return;
		}
		Popup popup = Game.GetMenuController().GetPopup();
		// An open popup is reused only if it carries an InfoTextPopup. Any other popup yields null
		// here, so the notice is skipped and the pending ids stay in place.
		InfoTextPopup infoTextPopup = (popup != null) ? popup.GetComponent<InfoTextPopup>() : ShowPopup();
		if (infoTextPopup != null)
		{
			infoTextPopup.text.SetLocalizedText("ACHIEVEMENT_NOTIFY");
			infoTextPopup.AchievementStuff();
		}
	}

	private void AchievementStuff()
	{
		AchievementSystem instance = AchievementSystem.GetInstance();
		if (instance.pendingIds.Count > 0)
		{
			int numCompleted = Game.GetSaveData().achievementData.completedAchievements.Length;
			// With no completed achievements in the save yet, the tutorial text and the farm
			// portrait replace the generic notice set by the caller.
			if (numCompleted == 0)
			{
				Debug.LogWarning("first achievement");
				text.SetLocalizedText("ACHIEVEMENT_TUTORIAL");
				SetPortrait(Portrait.Farm);
			}
			// Only the first pending id gets an element; any others are dropped by the Clear
			// below.
			int id = instance.pendingIds[0];
			StartCoroutine(ShowAchievementDelayed(id));
		}
		instance.pendingIds.Clear();
	}

	public IEnumerator ShowAchievementDelayed(int _id)
	{
		// Spawning waits 0.01 s, so the element is added after the popup setup has returned.
		yield return new WaitForSeconds(0.01f);
		Achievement achievement = AchievementSystem.GetInstance().GetAchievement(_id);
		AchievementElement el = UnityEngine.Object.Instantiate(elementPrefab);
		el.transform.parent = achievementContainer;
		el.Setup(achievement);
	}

	private void SetPortrait(Portrait _portrait)
	{
		switch (_portrait)
		{
		case Portrait.Riding:
			portrait.texture = portraitRiding;
			break;
		case Portrait.Stable:
			portrait.texture = portraitStable;
			break;
		case Portrait.SaddleHouse:
			portrait.texture = portraitSaddleHouse;
			break;
		case Portrait.Farm:
			portrait.texture = portraitFarm;
			break;
		// Any unlisted portrait value falls back to the farm portrait.
		default:
			portrait.texture = portraitFarm;
			break;
		}
	}

	public void OnCloseSelf(EventInfo _info)
	{
		if (strokeGame != null)
		{
			strokeGame.enabled = true;
		}
		// With a callback set, MenuController.ClosePopup is not called here.
		if (callback != null)
		{
			callback();
		}
		else
		{
			MenuController.ClosePopup();
		}
	}
}
