/*
 * Describes one purchasable decoration: which tab it belongs in, its id, its model names and how
 * it is unlocked.
 */
using UnityEngine;



public class DecoItem : PurchasableItem {
	public DecoTab tab;
	public int id;
	public string modelNameRiding;
	public string modelNameSaddleHouse;

	public enum DecoType {
		NormalItem,
		DefaultItem,
		FreeItem,
		UnlockByPonyInapp,
		UnlockByAppaloosaInapp,
		UnlockByShireHorseInapp,
		UnlockByDecoShowJumingInapp,
		UnlockByDecoWesternInapp,
		UnlockByDecoDressageInapp,
		UnlockByUnicornInapp
	}
	public DecoType decoType;
}
