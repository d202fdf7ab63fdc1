/*
 * Captures what renderCamera draws into its target texture as a new RGB24 Texture2D the size of
 * that texture.
 */
using UnityEngine;
 
public class PhotoCapture : MonoBehaviour
{
    public	BodyAnimation						avatar;
    public	Camera								renderCamera;
 
    public void Start()
	{
	}
 
    public Texture2D Take()
	{
		return GetRenderTexturePixels(renderCamera.targetTexture);
	}
	
 	public Texture2D GetRenderTexturePixels ( RenderTexture rt )
	{
 		// The active render texture is swapped in for ReadPixels and restored afterwards, so
 		// whatever was rendering before keeps its target.
 		RenderTexture previous = RenderTexture.active;
 		RenderTexture.active = rt;
 		Texture2D theResult = new Texture2D ( rt.width, rt.height, TextureFormat.RGB24, false );
 		theResult.ReadPixels ( new Rect ( 0, 0, theResult.width, theResult.height ), 0, 0 );
 		RenderTexture.active = previous;
 		return theResult;
	}
}
