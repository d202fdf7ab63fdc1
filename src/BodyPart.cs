using UnityEngine;

/// <summary>
/// Marks a gear piece attached to a body with the slot it fills, so BodyAnimation can find, remove
/// or hide the pieces of one slot.
/// </summary>
public class BodyPart : MonoBehaviour
{
	public GearSlot slot;
}
