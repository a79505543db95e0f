/*
 * Seasonal collectible gifts: each registers in a shared static list on Start, is shown only while
 * Game.IsEaster or Game.IsChristmas returns true, and switches to its collected model once its id
 * is in the saved gift ids. A click requests focus. Gaining focus releases it at once, pays the
 * gift's stars as money, appends its id to the save, writes the save and plays sound and
 * particles. UpdateGifts re-syncs every registered gift with the save data.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gift : MonoBehaviour, IFocusHandler {

	static CameraMove camMove;
	private static List<Gift> gifts = new List<Gift>();


	public int id;
	public int stars = 1;


	public Transform modelNormal;
	public Transform modelCollected;

	ParticleSystem p;
	Collider coll;

	private void Start() {
		
		if(camMove == null) {
			camMove = (CameraMove)FindObjectOfType(typeof(CameraMove));
		}

		// Gifts of an earlier scene are gone; every gift of this one stays in the list.
		gifts.RemoveAll(gift => gift == null);
		gifts.Add(this);

		p = GetComponentInChildren<ParticleSystem>();
		
		coll = GetComponentInChildren<Collider>();
		
		// The gift starts hidden; the UpdateGifts call right after enables every listed gift again
		// if a holiday is active.
		gameObject.SetActive(false);

		UpdateGifts();


	}

	void Update() {
		Vector3 viewportPos = Camera.main.WorldToViewportPoint(transform.position);
		
		viewportPos.x -= 0.5f;
		viewportPos.y -= 0.5f;
		
		// This is 1 when x + y = 0, on the diagonal through the screen centre, and falls to 0 once
		// |x + y| reaches 1.
		float delta = 1f - Mathf.Clamp01(Mathf.Abs(viewportPos.x + viewportPos.y));
		
		float z = 1f - camMove.GetZoomPercent() * 0.5f;

		// Example: delta 1 at zoom percent 0 gives 20 per second; delta 0.5 gives 0.0625 × 20 =
		// 1.25.
		this.p.emissionRate = Mathf.Pow(delta, 4f) * z * z * 20f;
	}
	
	public void OnUserClick() {
		FocusManager.RequestFocus(this, FocusPriority.InteractiveObject);
	}
	
	public void OnGetFocus() {
		FocusManager.ReleaseFocus(this);

		Debug.Log("user has found gift with id: " + id);

		SaveData save = Game.GetSaveData();
		save.AddMoney(stars);

		List<int> list = new List<int>(save.giftIds);
		list.Add(id);
		save.giftIds = list.ToArray();
		list = null;

		Game.Save();

		SetGiftCollected(this, true);

		SoundPlayer.Instance.Play(ESound.RidingGotStar);
		if(!Game.isSoundMuted()) {
			AudioSource audio = gameObject.GetComponent<AudioSource>();
			if(audio != null) {
				audio.Play();
			}
		}

		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in particles) {
			p.Play(true);
		}

	}

	public static void UpdateGifts() {

		if(!Game.IsEaster() && !Game.IsChristmas()) {
			SetGiftsEnabled(false);
			return;
		}

		SetGiftsEnabled(true);

		int[] giftIds = Game.GetSaveData().giftIds;

		for(int i = 0; i < gifts.Count; i++) {

			// Each gift is reset first, so a gift whose id is not saved shows its normal model.
			SetGiftCollected(gifts[i], false);

			for(int j = 0; j < giftIds.Length; j++) {
				if(gifts[i].id == giftIds[j]) {
					SetGiftCollected(gifts[i], true);
				}
			}

		}

	}

	private static void SetGiftCollected(Gift _gift, bool _collected) {
		_gift.modelNormal.gameObject.SetActive(!_collected);
		_gift.modelCollected.gameObject.SetActive(_collected);
		_gift.coll.gameObject.SetActive(!_collected);
	}

	public static void SetGiftsEnabled(bool _enabled) {
		for(int i = 0; i < gifts.Count; i++) {
			gifts[i].gameObject.SetActive(_enabled);
		}
	}

}
