/*
 * Base class for menu screens. Open and Close show or hide the GameObject and record its name in
 * two static fields that every screen shares. Navigation code reads these fields to know which
 * screen is current and which one was just left.
 */
using UnityEngine;

public class AScreen : MonoBehaviour
{
	public static string previousScreen;
    public static string currentScreen;

    public virtual void Open()
    {
        currentScreen = name;
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        previousScreen = name;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds the screen named by currentScreen through Screens, so it closes whichever screen last
    /// ran Open, which need not be this one.
    /// </summary>
    public void CloseCurrent()
    {
        Singleton<Screens>.Get.GetScreen(currentScreen).Close();
    }

    public void SaveGame()
    {
    	GameData.Save();
    }

    public void Quit()
    {
        Application.Quit();
    }
}
