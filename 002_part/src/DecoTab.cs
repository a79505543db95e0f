/*
 * Names the decoration tabs, numbered from zero, with All following the five single categories.
 */
using UnityEngine;

public enum DecoTab {
	SaddleCloth = 0,
	Saddle,
	Bridle,
	Fun,
	Bandages,
	All
}
