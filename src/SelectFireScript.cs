/*
 * An empty component, shown and coloured by BallScript through its renderer.
 */
using UnityEngine;
[System.Serializable]

public class SelectFireScript : MonoBehaviour {
}
