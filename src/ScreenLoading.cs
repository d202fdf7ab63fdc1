/*
 * Opens as a loading screen that stops the flash overlay, starts loading the scene named by
 * GameManager.levelName asynchronously, and copies the load progress into the bar fill each frame.
 */
using UnityEngine;

public class ScreenLoading : AScreen
{
    private AsyncOperation async;
    public UITexture barFill;

    public override void Open()
    {
        base.Open();
        Singleton<PanelFlash>.Get.Stop();
        async = Application.LoadLevelAsync(GameManager.Get.levelName);
    }

    public override void Close()
    {
        base.Close();
    }

    public void Update()
    {
        if (async != null)
        {
            barFill.fillAmount = async.progress;
        }
    }
}
