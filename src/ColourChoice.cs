using UnityEngine;

// Indices into the 14 personal colours. Heat and Chill are the colours of the default heat and
// chill kars; KarBall is the last colour and is drawn grey.
public enum ColourChoice {
	Heat = 4,
	Chill = 9,
	KarBall = 13
}
