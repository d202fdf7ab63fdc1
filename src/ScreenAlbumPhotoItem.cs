/*
 * One album cell that stores its index and message and shows a caption and a photo.
 */
using UnityEngine;

public class ScreenAlbumPhotoItem : MonoBehaviour
{
    public UITexture image;
    public UILabel label;
    public string message;
    public int id;
    
    public void SetData(string _label, string _message, int _id, Texture2D _photo = null)
    {
        id = _id;
        label.text = _label;
        message = _message;
        
        // A null photo keeps whatever texture is already on the image.
        if (_photo != null)
            image.mainTexture = _photo;
    }
}
