/*
 * Helpers for converting lists and for writing and reading DataPlayer as XML. Save reports failure
 * as false and load reports it as null, so neither throws I/O or serialization errors to callers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using Common.IO;

public class WP8_LibUtils{
	
	
	public static List<OutputType> ConvertAll<InputType, OutputType>(List<InputType> inputList, Func<InputType, OutputType> converter)
	{  
		// Preallocates the full capacity and keeps input order. A null list or converter throws.
		List<OutputType> output = new List<OutputType>(inputList.Count);
		for (int i = 0; i < inputList.Count; ++i)  
		{    
			output.Add(converter(inputList[i]));  
		}  
		return output;
	}
	
	/// <summary>
	/// Saves to XML file.
	/// </summary>
	public static bool SaveXmlData(DataPlayer dataPlayer,  string path)
	{
		System.IO.StreamWriter writer    = null;
		try {
			
			
			// Uses the runtime type, so a derived DataPlayer is written with its own fields. A
			// null argument throws here and is caught, returning false.
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(dataPlayer.GetType());
			// StreamWriter truncates and overwrites any existing file at path.
			writer            = new System.IO.StreamWriter(path);
			serializer.Serialize(writer, dataPlayer);
			return true;
			
		} catch (Exception e) {
			
			Debug.Log ("exception, Message:" + e.Message + ", StackTrace: " + e.StackTrace);
			
			return false;
			
		} finally {
			
			// Closing flushes the buffered XML, and it runs on failure too, so the file handle is
			// released.
			if(null != writer) 
				writer.Close();
			writer    = null;
		}
	}	

	/// <summary>
	/// Loads the XML data from file.
	/// </summary>
	public static DataPlayer LoadXmlData(string path)
	{
		
		DataPlayer dataPlayer     = new DataPlayer();
		
		System.IO.StreamReader reader = null;            
		
		try {
			
			XmlSerializer serializer  = new XmlSerializer(typeof(DataPlayer));
			reader                    = new System.IO.StreamReader(path);                
			XmlReaderSettings settings = new XmlReaderSettings();
			// With no resolver, the reader fetches no external resources referenced by the XML.
			settings.XmlResolver      = null;
			XmlReader xmlReader       = XmlReader.Create(reader, settings);
			dataPlayer                = (DataPlayer)serializer.Deserialize(xmlReader);
			
			
			return dataPlayer;
			
		} catch (Exception) {
			
			// A missing file, bad XML or type mismatch all come back as null, so callers must
			// check.
			return null;
			
		} finally {
			
			if(null != reader) 
				reader.Close();
			reader    = null;
		}
	}	
}
