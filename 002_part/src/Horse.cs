using UnityEngine;

/// <summary>
/// One owned horse as stored in SaveData.horses; slot is its index in that array.
/// </summary>
[System.Serializable]
public class Horse {
	public const float MAX_ENERGY = 100f;

	public HorseType horseType = HorseType.None;
	public int slot = 0;
	public string name = string.Empty;
	public MinigameInfo[] minigames = MinigameInfo.InitDefaultArray();
	public int[] equippedItems = null;

	private float m_Energy = MAX_ENERGY / 2f;

	/// <summary>
	/// Never above MAX_ENERGY, so rewards that overshoot land exactly on the maximum; it is not
	/// kept from going below zero. A gain raises the HUD's energy effect.
	/// </summary>
	public float energy {
		get { return m_Energy; }
		set {
			float old = m_Energy;
			m_Energy = Mathf.Min(value, MAX_ENERGY);
			if (m_Energy > old) {
				Game.pendingEnergyParticle = true;
			}
		}
	}
}
