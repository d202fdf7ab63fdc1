/*
 * Stores photos as PNG data in an Album folder under the persistent data path and keeps them
 * loaded in two static lists: one slot per achievement name and 25 trick slots. Init must run
 * first, since it sets the directory path that the save and load methods build on. Each Add method
 * writes the file, then replaces the cached texture by reloading it from disk.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class PhotoManager
{
    private const string            FILENAME_PREFIX = "Photo";
    private const string            DIRECTORY = "Album";
	
	public static List<Texture2D>   photosFail;
	public static List<Texture2D>   photosTrick;
	
	private static string 			_directoryPath = null;
	
	public static void Init()
	{
		if(_directoryPath == null)
		{
			_directoryPath = Application.persistentDataPath +  "/" + DIRECTORY;
    		Directory.CreateDirectory(_directoryPath);
		}
		
		photosFail = new List<Texture2D>();
		for(int i = 0;i < C.ACHIEVEMENTS_NAME.Length;++i)
		{
			// A missing file gives a null entry, which keeps list indexes aligned with achievement
			// and trick ids.
			photosFail.Add(LoadPicture(C.ACHIEVEMENTS_NAME[i]));
		}
		
		photosTrick = new List<Texture2D>();
		for(int i = 0;i < 25;++i)
		{
			photosTrick.Add(LoadPicture("Trick_" + i));
		}
	}
	
	public static void AddPhotoFail(Texture2D _picture, int _index)
	{
		SavePicture(_picture, C.ACHIEVEMENTS_NAME[_index]);
		// The old texture is destroyed before the reload so replaced photos do not stay in memory.
		Object.Destroy(photosFail[_index]);
		photosFail[_index] = LoadPicture(C.ACHIEVEMENTS_NAME[_index]);
	}
	
	public static void AddPhotoTrick(Texture2D _picture, int _index)
	{
		SavePicture(_picture, "Trick_" + _index);
		Object.Destroy(photosTrick[_index]);
		photosTrick[_index] = LoadPicture("Trick_" + _index);
	}
	
	public static string GetRandomCaption(bool good)
	{
		var captions = good ? Singleton<GameManager>.Get.database.photoDataTable.goodCaptions : Singleton<GameManager>.Get.database.photoDataTable.badCaptions;
		var index = RandomGenerator.getRandomRange(0, captions.Length - 1);
		return captions[index];
	}
	
	public static string GetCaption(int index)
	{
		return Singleton<GameManager>.Get.database.photoDataTable.goodCaptions[index];
	}
	
	public static Texture2D GetPictureFail(int _index)
	{
		return photosFail[_index];
	}
	
	public static Texture2D GetPictureTrick(int _index)
	{
		return photosTrick[_index];
	}
	
	
	public static string SavePicture(Texture2D picture, string _filename)
	{
		byte[] fileData = picture.EncodeToPNG();
		
		try
		{
			// Files are written without an extension; an IOException is only logged, and the name
			// is still returned.
			File.WriteAllBytes(_directoryPath + "/" + _filename, fileData);
		}
		catch (IOException e)
		{
			Debug.LogError(e);
		}
		return _filename;
	}
	
	public static Texture2D LoadPicture(string filename)
	{
		if (File.Exists(_directoryPath + "/" + filename))
		{
			var imageData = File.ReadAllBytes(_directoryPath + "/" + filename);
			// LoadImage resizes the texture to the decoded image, so the initial 2x2 size does not
			// matter.
			Texture2D texture =	new Texture2D(2, 2);
			texture.LoadImage(imageData);
			return texture;
		}
		return null;
	}
	
	public static byte[] getBytesPicture(string filename)
	{
		if (File.Exists(_directoryPath + "/" + filename))
		{
			var imageData = File.ReadAllBytes(_directoryPath + "/" + filename);		
			return imageData;
		}
		return null;
	}
	
	public static void DeleteDirectory()
	{
		Directory.Delete(_directoryPath, true);
		_directoryPath = null;
		// After the recursive delete, Init recreates an empty folder, so every slot in both lists
		// reloads as null.
		Init();//reload with default
	}
}
