using UnityEngine;

// The type of NavTri.firstGrey, which holds a triangle index, or -1 for none, through casts.
public enum TriColour {
}
