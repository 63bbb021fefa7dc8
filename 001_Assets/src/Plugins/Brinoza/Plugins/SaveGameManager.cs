/*
 * Saves and loads game state as XML files in a folder chosen by platform. WriteSaveGame serializes
 * into a "_temp" file first and only replaces the real file after the write succeeds. LoadSaveGame
 * reads with DTDs prohibited and returns null on any failure.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;

public class SaveGameManager
{
	public static void WriteSaveGame(ISaveGame _data, string _fileName)
	{
		/*	write to a temporary file first
		 *	this way the data is only injured, when the save actually fails, but not if a few lines were removed from the original savegame file
		 */
		string filePath = GetPath(_fileName+"_temp");
		string newPath = GetPath(_fileName);
		
		//Open the File
		FileStream file = null;
		// This stays false if the stream could not be created, because XmlWriter.Create then
		// throws and is caught below.
		bool saved = false;
		try 
		{
			file = new FileStream(filePath, FileMode.Create);
		}
		catch(Exception e)
		{
			Debug.LogWarning("count not create savegame filestream: "+filePath+"  exception: "+e);
		}
		
		try
		{
			//create xml serializer
			XmlSerializer serializer = new XmlSerializer(_data.GetType());
			XmlWriterSettings settings = new XmlWriterSettings();
			// CloseOutput makes closing the writer also close the stream; the later file.Close is
			// there for when the writer was never created.
			settings.CloseOutput = true;
			settings.Indent = true;
			settings.IndentChars = "\t";
			settings.Encoding = new UTF8Encoding(false);
			XmlWriter writer = XmlWriter.Create(file, settings);
			
			//serialize current game data
			serializer.Serialize(writer, _data);
			writer.Flush();
			writer.Close();
			saved = true;
		}
		catch(Exception e)
		{
			Debug.LogWarning("savegame saving error: "+filePath+"  exception: "+e);
		}
		
		try
		{
			//Close the File
			file.Close();
		}
		catch(Exception e)
		{
			Debug.LogWarning("could not close filestream: "+filePath+"  exception: "+e);
		}

		// keep the last good savegame when the new one could not be written
		if(!saved)
		{
			return;
		}

		try
		{
			// File.Delete does nothing if the file is missing. If the delete fails, Move below
			// throws because the target exists, and the temp file stays in place.
			File.Delete(newPath);
		}
		catch (IOException ex)
		{
			Debug.LogError("error deleting savegame file: "+ ex);
		}

		try
		{
			File.Move(filePath, newPath);
		}
		catch (IOException ex)
		{
			Debug.LogError("error renaming savegame file: "+ ex);
		}
	}

	public static ISaveGame LoadSaveGame(string fileName, Type type)
	{
		ISaveGame savedGame = null;
		
		try
		{
			//Read / from its file
			string filePath = GetPath(fileName);
			if(!File.Exists(filePath))
			{
				Debug.LogWarning("savegame file does not exist: "+filePath);
				return null;
			}
			
			Debug.LogWarning("savegame loaded: "+filePath);
			XmlSerializer deserializer = new XmlSerializer(type);		
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			// Prohibiting DTDs and clearing the resolver keep the reader from processing DTDs or
			// loading external resources.
			readerSettings.DtdProcessing = DtdProcessing.Prohibit;
			readerSettings.XmlResolver = null;
			using(FileStream fs = new FileStream(filePath, FileMode.Open))
			using(XmlReader reader = XmlReader.Create(fs, readerSettings))
				savedGame = (ISaveGame)deserializer.Deserialize(reader);
		}
		catch(Exception e)
		{
			Debug.LogWarning("savegame loading error: "+GetPath(fileName)+"  exception: "+e);
		}

		return savedGame;
	}

	public static bool DoesFileExist(string fileName)
	{
		return File.Exists(GetPath(fileName));
	}

	public static void DeleteSaveGame(string fileName)
	{
		File.Delete(GetPath(fileName));
	}

	private static string GetPath(string fileName)
	{
		string path;

		if(Application.isEditor)
		{
			// In the editor, saves go to a Savegames folder beside the project's Assets folder.
			path = Application.dataPath+"/../Savegames";
		}
		else
		{
			path = Application.persistentDataPath;

			// Everything before the first "/data/" is replaced with "/data":
			// "/mnt/sdcard/data/pkg/files" becomes "/data/data/pkg/files".
			int idx = path.IndexOf("/data/");
			if(idx >= 0)
			{
				path = "/data"+path.Substring(idx);
			}
		}

		string filePath = path+"/"+fileName;
		Debug.Log("savegame filePath: "+filePath);
		return filePath;
	}
}
