/*
 * Saves and loads game data as XML files named by the caller. In the editor the files go in a
 * Savegames folder beside the project's data folder, and on devices in persistentDataPath.
 * LoadSaveGame returns null when the file is missing or cannot be read. Failures are logged as
 * warnings or errors rather than thrown.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using UnityEngine;

public class SaveGameManager
{
	public static void WriteSaveGame( ISaveGame _data, string _fileName )
	{
		// The new save is written to a temporary file first; the old file is replaced by it only
		// once it is complete, so a failed write keeps the old save.
		string path = GetPath( _fileName );
		string tempPath = path + ".tmp";
		
		FileStream stream = null;
		
		try
		{
			stream = new FileStream( tempPath, FileMode.Create );
		}
		catch ( System.Exception e ) 
		{
			Debug.LogWarning("count not create savegame filestream: " + path + "  exception: " + e );
			return;
		}
		
		bool written = false;
		try
		{						
			// The serializer uses the runtime type of the data, so LoadSaveGame must be given that
			// same type to read the file back.
			XmlSerializer serializer = new XmlSerializer( _data.GetType() );
			XmlWriterSettings xmlSettings = new XmlWriterSettings();
			
			// CloseOutput makes disposing the writer close the stream; the later Close still runs
			// when serialization throws before that.
			xmlSettings.CloseOutput = true;
			xmlSettings.Indent = true;
			xmlSettings.IndentChars = "\t";
			// UTF8Encoding(false) writes no byte-order mark.
			xmlSettings.Encoding = new System.Text.UTF8Encoding( false );			
						
			using ( XmlWriter xmlWriter = XmlWriter.Create( stream, xmlSettings ) )
			{
				serializer.Serialize( xmlWriter, _data );
			}
			written = true;
		}
		catch ( System.Exception e )
		{
			Debug.LogWarning("savegame saving error: " + path + " exception: " + e );
		}
		
		try
		{
			stream.Close();
		}
		catch ( System.Exception e ) 
		{
			Debug.LogWarning("could not close filestream: " + path + "  exception: " + e );
		}
		
		// When serialization fails, the .tmp file is left behind and the old save stays untouched.
		if ( !written )
		{
			return;
		}
		
		try
		{
			// The old file is deleted first because File.Move throws when the destination already
			// exists.
			FileWrapper.Delete( path );
			File.Move( tempPath, path );
		}
		catch ( System.IO.IOException e )
		{
			Debug.LogError("error replacing savegame file: " + e );
		}
	}

	public static ISaveGame LoadSaveGame( string fileName, Type type )
	{
		ISaveGame data = null;

		try
		{
			string path = GetPath( fileName );
			
			if ( !FileWrapper.Exists( path ) )
			{
				Debug.LogWarning("savegame file does not exist: " + path );
				return null;
			}

			XmlSerializer serializer = new XmlSerializer( type );

			using ( FileStream stream = new FileStream( path, FileMode.Open ) )
			{
					data = (ISaveGame)serializer.Deserialize( stream );
			}
		}
		catch ( System.Exception e ) 
		{
			// A file that exists but fails to parse also yields null, after a warning.
			Debug.LogWarning("savegame loading error: " + GetPath( fileName ) + "  exception: " + e );
		}
		
		return data;
	}

	public static bool DoesFileExist( string fileName )
	{
		return FileWrapper.Exists( GetPath( fileName ) );
	}
	
	public static void DeleteSaveGame( string fileName )
	{
		FileWrapper.Delete( GetPath( fileName ) );
	}
	
	/// <summary>
	/// The path is rebuilt and logged on every call.
	/// </summary>
	private static string GetPath( string fileName )
	{
		string basePath;
		if (Application.isEditor)
		{
		    basePath = Application.dataPath + "/../Savegames";
		}
		else
		{
		    basePath = Application.persistentDataPath;
		}
		
		string path = basePath + "/" + fileName;
				
		Debug.Log("SavegameManager: filePath: " + path );
		
		return path;
	}
}
