/*
 * Builds the HUD button layouts from inspector lists. Each layout is found by its enum name, and
 * each button is instantiated under the placeholder given by its position index. HideLayout
 * destroys whatever sits in the placeholders. SetButton changes both the stored setups and any
 * live button, so later layouts keep the change. FlipHorizontally mirrors the placeholders. Number
 * keys 0 to 2 hide the layout, show Sliding, or show Sliding mirrored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PanelButtons : Singleton<PanelButtons> {

	public enum LayoutName {Sliding, Stationing, ModuleEntrySliding, ModuleEntryStationing, Module, Fallen};

	public PanelButtons.LayoutName PreviousLayout { get; private set; }

	[Serializable]
	public     class ButtonSetup
	{
		public     string name;
		public     int position;
		public     GameObject prefab;
		public     Texture image;
		public     Color background = Color.white;
		public     bool enabled = true;
		public     List<EventDelegate> onClick;
	}

	[Serializable]
	public     class LayoutButtons
	{
		public     string name;
		public     List<ButtonSetup> buttons;
	}

	public     Transform[] placeholders;
	public     List<LayoutButtons> layouts;

	/// <summary>
	/// Holds the placeholders' local positions as they were at Start, before any flip.
	/// </summary>
	private     List<Vector3> _placeholdersCoords;

	public void Start () 
	{
		_placeholdersCoords = new List<Vector3>(); 
		for(int i = 0; i<placeholders.Length;i++)
		{
			_placeholdersCoords.Add(placeholders[i].localPosition);
		}
	}
	
	public     void FlipHorizontally()
	{
		for(int i = 0; i<placeholders.Length;i++)
		{
			Vector3 _coord = placeholders[i].localPosition;
			// Negates x, so 120 becomes -120, and a second flip restores it.
			placeholders[i].localPosition = new Vector3(-_coord.x,_coord.y,_coord.z);
		}
	}

	public     void ShowLayout(LayoutName name)
	{
		// The inspector name must equal the enum member's name exactly; otherwise layout is null
		// and the next line throws. Existing buttons are kept, so callers hide the layout first.
		LayoutButtons layout = layouts.Find(x => x.name == name.ToString());
		layout.buttons.ForEach(CreateButton);
		PreviousLayout = name;
	}

	public     void HideLayout()
	{
		for(int i = 0; i<placeholders.Length;i++)
		{
			foreach (Transform child in placeholders[i].transform)
			{
				Destroy(child.gameObject);
			}
		}
	}

	public	void Show()
	{
		gameObject.SetActive(true);
	}

	public	void Hide()
	{
		gameObject.SetActive(false);
	}

	private	void CreateButton(ButtonSetup setup)
	{
		GameObject button = (GameObject)Instantiate(setup.prefab, Vector3.zero, Quaternion.identity);
		button.GetComponentInChildren<UILabel>().text = setup.name;
		button.GetComponentInChildren<UITexture>().color = setup.background;
		button.GetComponentInChildren<UIButton>().onClick = setup.onClick;
		button.name = "Button" + setup.name;
		// An image replaces the background texture and clears the label text.
		if(setup.image != null)
		{
			button.GetComponentInChildren<UITexture>().mainTexture = setup.image;
			button.GetComponentInChildren<UILabel>().text = null;
		}
		button.gameObject.SetActive(setup.enabled);
		button.transform.parent = placeholders[setup.position];
		button.transform.localPosition = Vector3.zero;
		button.transform.localScale = Vector3.one;
	}

	public	void SetButton(string name, bool enabled)
	{
		// Disables or enables every setup with this name, across all layouts, so later ShowLayout
		// calls build it the same way.
		List<ButtonSetup> lstButtons = layouts.SelectMany(layout => layout.buttons, (layout, button) => new{layout, button}).Where(a => a.button.name == name).Select(a => a.button).ToList();
		if(lstButtons != null)
			lstButtons.ForEach(x => x.enabled = enabled);
		for(int i = 0; i<placeholders.Length;i++)
		{
			// Only the first placeholder holding a matching live button is changed.
			Transform button = placeholders[i].Find("Button" + name);
			if(button != null)
			{
				button.gameObject.SetActive(enabled);
				break;
			}
		}
	}

	public UIButton GetButton(string name)
	{
		for(int i = 0; i<placeholders.Length;i++)
		{
			// Returns the first match found in placeholder order, or null when no live button has
			// that name.
			Transform button = placeholders[i].Find("Button" + name);
			if(button != null)
			{
				return button.GetComponentInChildren<UIButton>();
			}
		}
		return null;
	}		

	public void Update() 
	{

		if (Input.GetKeyUp(KeyCode.Alpha0))
		{
			Singleton<PanelButtons>.Get.HideLayout();
		}
		else if (Input.GetKeyUp(KeyCode.Alpha1))
		{
			Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Sliding);
		}	
		else if (Input.GetKeyUp(KeyCode.Alpha2))
		{
			Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Sliding);
			Singleton<PanelButtons>.Get.FlipHorizontally();
		}	
	}
}
