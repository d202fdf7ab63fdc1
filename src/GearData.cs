/*
 * An asset describing one gear item: its texts, slot, icons per avatar from iconAtlas, security
 * value, and boy and girl attachments.
 */
using UnityEngine;

public class GearData : ScriptableObject {
	public string description;
	
	public string iconNameMan = string.Empty;
	public string iconNameWoman = string.Empty;
	public string info;
	public string info2;
	public bool displayed;
	
	public GearSlot slot;
	public UIAtlas iconAtlas;
	
	public int security;
	
	public GameObject[] attachmentsBoy;
	public GameObject[] attachmentsGirl;
}
