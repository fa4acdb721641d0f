/*
 * An empty MonoBehaviour, with no fields or messages of its own.
 */
using UnityEngine;
[System.Serializable]

public class WinnerCircleScript : MonoBehaviour {
}
