/*
 * Photo album screen with two categories, tricks and fails, shown in a pre-built grid whose
 * children are filled in place rather than created. InitGrid gives each child its index as id, a
 * caption, and either the stored photo from PhotoManager or a placeholder. SwitchCategory flips
 * the category and refills the grid. Clicking an item that has a photo closes the album and opens
 * ScreenPhoto on that photo, passing whether it is a trick.
 */
using UnityEngine;

public class ScreenAlbum : AScreen
{
    public UIButton btnPrevious;
    public UIButton btnNext;
    public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject itemTemplate;
    public UILabel title;
    
	public Texture2D textureNone;
    
    public GameObject item1;
    public GameObject item2;
    public GameObject item3;
    public GameObject item4;
    public GameObject item5;
    public GameObject item6;
    
    public bool isAlbumFail = true;
    
    private System.Collections.Generic.List<ScreenAlbumPhotoItem> _gridItems;
    
    public void Start()
    {
    
    }
    
    public override void Open()
    {
        // Only the back button is shown on the album.
        btnPrevious.gameObject.SetActive(true);
        btnNext.gameObject.SetActive(false);
        base.Open();
        InitGrid();
	}
	
	public override void Close()
	{
		base.Close();
	}
    
    public void SwitchCategory()
    {
        // Each call swaps between fail and trick photos; the screen starts on fails.
        isAlbumFail = !isAlbumFail;
        InitGrid();
    }
    
	public void InitGrid()
	{
        if(isAlbumFail == false)
        {
            title.text = "TRICKS";
            // The six extra items are shown only for tricks and hidden for fails.
            item1.SetActive(true);
            item2.SetActive(true);
            item3.SetActive(true);
            item4.SetActive(true);
            item5.SetActive(true);
            item6.SetActive(true);
            
            // The loop covers every grid child, so PhotoManager (and, for fails,
            // C.ACHIEVEMENTS_NAME and C.FAIL_TEXT) must have an entry for each child index.
            for(int i = 0; i < grid.GetChildList().Count; i++)
            {
                if(PhotoManager.GetPictureTrick(i) != null)
                {
                    grid.GetChild(i).GetComponent<ScreenAlbumPhotoItem>().SetData(PhotoManager.GetCaption(i), string.Empty, i, PhotoManager.GetPictureTrick(i));
                }
                else
                {
                    // The placeholder is passed instead of null because SetData keeps the old
                    // texture when given null, which would leave the other category's photo
                    // showing.
                    grid.GetChild(i).GetComponent<ScreenAlbumPhotoItem>().SetData(PhotoManager.GetCaption(i), string.Empty, i, textureNone);
                }
            }
        }
        else
        {
            title.text = "FAILS";
            item1.SetActive(false);
            item2.SetActive(false);
            item3.SetActive(false);
            item4.SetActive(false);
            item5.SetActive(false);
            item6.SetActive(false);
            
            for(int i = 0; i < grid.GetChildList().Count; i++)
            {
                if(PhotoManager.GetPictureFail(i) != null)
                {
                    grid.GetChild(i).GetComponent<ScreenAlbumPhotoItem>().SetData(C.ACHIEVEMENTS_NAME[i], C.FAIL_TEXT[i], i, PhotoManager.GetPictureFail(i));
                }
                else
                {
                    grid.GetChild(i).GetComponent<ScreenAlbumPhotoItem>().SetData(C.ACHIEVEMENTS_NAME[i], C.FAIL_TEXT[i], i, textureNone);
                }
            }
        }
        
        // Scrolls back to the start after the grid is refilled.
        scrollView.ResetPosition();
    }
    
    public void OnItemClicked(GameObject uiItem)
    {
        ScreenAlbumPhotoItem item = uiItem.GetComponent<ScreenAlbumPhotoItem>();
        // Clicks on items that have no photo are ignored.
        if(isAlbumFail == false)
        {
            if(PhotoManager.GetPictureTrick(item.id) == null)
            {
                return;
            }
            // Closing first sets previousScreen to the album; Open then makes ScreenPhoto the
            // current screen before ShowPhoto receives the id.
            Singleton<Screens>.Get.GetScreen("ScreenAlbum").Close();
            Singleton<Screens>.Get.GetScreen("ScreenPhoto").Open();
            (Singleton<Screens>.Get.GetScreen("ScreenPhoto") as ScreenPhoto).ShowPhoto(item.id, true);
        
        }
        else
        {
            if(PhotoManager.GetPictureFail(item.id) == null)
            {
                return;
            }
            Singleton<Screens>.Get.GetScreen("ScreenAlbum").Close();
            Singleton<Screens>.Get.GetScreen("ScreenPhoto").Open();
            (Singleton<Screens>.Get.GetScreen("ScreenPhoto") as ScreenPhoto).ShowPhoto(item.id, false);
        }
    }
}
