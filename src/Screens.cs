/*
 * Menu scene controller. On Start it hides every screen and opens the one named in
 * Persistant.sMenuScreenToDisplay, defaulting to the title screen; for the photo screen it also
 * calls ShowPhoto with -1 and Persistant.hasWin. GetScreen finds screens by GameObject name.
 * Update maps Escape to toggling settings on the cool zone, or to returning to the cool zone from
 * the album, rules and gear screens.
 */
using UnityEngine;

public class Screens : Singleton<Screens>
{
   
    public Transform[] screens;
    
    public PopupSettings popupSettings; 
    
    [HideInInspector]
    public string screenToDisplay;
    
    void Start()
    {
        //default when no menu choice, open title
        if (Persistant.sMenuScreenToDisplay == string.Empty)
        {
            // An empty value means no screen was requested before this scene loaded.
            Persistant.sMenuScreenToDisplay = "ScreenTitle";
        }  
        
        //deactive all screens
        for (int i = 0; i < screens.Length; i++)
        {
            // All screens are hidden first so that only the chosen one ends up active.
            screens[i].gameObject.SetActive(false);
        }

        //active the choosen one
        for (int i = 0; i < screens.Length; i++)
        {
            if (screens[i].name == Persistant.sMenuScreenToDisplay)
            {
                // Only the first screen with the requested name is opened; an unknown name leaves
                // every screen hidden.
                screens[i].GetComponent<AScreen>().Open();

                if (screens[i].name == "ScreenPhoto")
                {
                    if (Persistant.hasWin)
                    {
                        screens[i].GetComponent<ScreenPhoto>().ShowPhoto(-1, true);
                    }
                    else
                    {
                        screens[i].GetComponent<ScreenPhoto>().ShowPhoto(-1, false);
                    }
                }
                break;
            }
        }
    }

    public AScreen GetScreen(string screenName)
    {
        for (int i = 0; i < screens.Length; i++)
        {
            if (screens[i].name == screenName)
            {
                return screens[i].GetComponent<AScreen>();
            }
        }

        // Returns null when no screen has that name, so callers such as AScreen.CloseCurrent must
        // pass names that exist.
        return null;
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Only the cool zone, album, rules and gear screens react to Escape.
            if (AScreen.currentScreen == "ScreenCoolZone")
            {
                // PopupSettings.Close may wait for an OK notice, so Opened stays true until that
                // notice is acknowledged.
                if (!popupSettings.Opened)
                {
                    popupSettings.Open();
                }
                else
                {
                    popupSettings.Close();
                }
            }
            else if (AScreen.currentScreen == "ScreenAlbum")
            { 
                GetScreen("ScreenAlbum").Close();
                GetScreen("ScreenCoolZone").Open();
            }
            else if (AScreen.currentScreen == "ScreenRules")
            {
                GetScreen("ScreenRules").Close();
                GetScreen("ScreenCoolZone").Open();
            }
            else if (AScreen.currentScreen == "ScreenGear")
            {
                GetScreen("ScreenGear").Close();
                GetScreen("ScreenCoolZone").Open();
            }
        }
    }
}
