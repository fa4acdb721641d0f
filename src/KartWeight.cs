using UnityEngine;

// The values of KarScript.weightChoice taken by setWeight.
public enum KartWeight {
	Small = 1,
	Medium = 2,
	Large = 3
}
