using UnityEngine;

/// <summary>
/// Sample implementation of a class for storing a statistic associated with the game
/// </summary>
public class StatData {
	private int iValue;
	private float fValue;
	private bool modified;
	
	private string dataIdentifier = string.Empty;

	/// <summary>
	/// A stat holds both an int and a float value; which one is meaningful depends on the
	/// identifier.
	/// </summary>
	public StatData(string theIdentifier)
	{
		dataIdentifier = theIdentifier;
	}
	
	/// <summary>
	/// Stores the value of the stat, modifying it or not
	/// </summary>
	/// <param name='theValue'>
	/// The value of stat
	/// </param>
	/// <param name='flagAsModified'>
	/// If set to <c>true</c> the stat will be considered as modified by the player
	/// </param>
	public void SetIntValue(int theValue, bool flagAsModified = false)
	{
		iValue = theValue;
		
		// Once set, the modified flag stays true through later value sets; only SetModified can
		// clear it.
		if(modified == false && flagAsModified == true)
		{
			modified = flagAsModified;
		}
	}
	public void SetFloatValue(float theValue, bool flagAsModified = false)
	{
		fValue = theValue;
		
		if(modified == false && flagAsModified == true)
		{
			modified = flagAsModified;
		}
	}
	
	public void SetModified(bool hasBeenModified)
	{
		modified = hasBeenModified;
	}
	
	public void SetDataIdentifier(string theIdentifier)
	{
		dataIdentifier = theIdentifier;
	}
	
	
	public bool HasBeenModified()
	{
		return modified;
	}

	public int GetIntValue()
	{
		return iValue;
	}
	public float GetFloatValue()
	{
		return fValue;
	}
	
	public string GetDataIdentifier()
	{
		return dataIdentifier;
	}
}
