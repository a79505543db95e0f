using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class DecoReadCounter : ReadCounter {
	
	/// <summary>
	/// Waits until the end of the frame before counting again, after the component is re-enabled.
	/// </summary>
	protected void OnEnable() {
		StartCoroutine(OnEnableDelayed());
	}
	
	IEnumerator OnEnableDelayed() {
		yield return new WaitForEndOfFrame();
		UpdateCounterValue();
	}


	protected void Start() {
		UpdateCounterValue();
	}


	protected override int GetCount() {
		int maxIdFound = Game.GetSaveData().highestKnownDecoId;
		int maxId = DecoManager.GetMaxDecoId();
		int defaultItemCount = DecoManager.GetDefaultItemsCount();
		//dont count the default cloth etc
		maxId -= defaultItemCount;
		// Counts ids above the highest one seen, after discounting default items. For example, max
		// 30 with 5 defaults and 20 known gives 5.
		int count = maxId - maxIdFound;
		Debug.Log("deco read counter count: "+count);
		return count;
	}
}
