/*
 * Names portrait choices, with None as zero, the enum's default value.
 */
using UnityEngine;

public enum Portrait {

	None = 0,
	Stable,
    Riding,
    SaddleHouse,
	Farm
}
