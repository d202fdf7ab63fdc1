// Stand-in for the NGUI kit's sprite atlas.
using UnityEngine;

public class UIAtlas : MonoBehaviour { }
