/*
 * Keeps one SQLite connection to the save file and defines the three row types stored in it. The
 * DB getter rebuilds the file path from Application.persistentDataPath on every access. When no
 * connection is open or the path has changed, it closes the old connection, makes the folder,
 * opens the file and creates the UProfile, LInfo and LScore tables. Each row type has an
 * auto-incremented integer key.
 */
using System;
using System.IO;

using SQLite;
using UnityEngine;

/// <summary>
/// The save database: one SQLite file in Application.persistentDataPath, opened on first use.
/// </summary>
public static class GameData
{
	const string FILE_NAME = "GameData.db";

	static SQLiteConnection db;

	public static SQLiteConnection DB
	{
		get
		{
			var path = Path.Combine(Application.persistentDataPath, FILE_NAME);
			// A save folder set after the first use gets its own database.
			if(db == null || db.DatabasePath != path)
			{
				if(db != null)
				{
					// Closing first means the single db field never leaves an earlier connection
					// open behind it.
					db.Close();
				}

				// The folder is made before the file is opened, and CreateDirectory does nothing
				// when the folder already exists.
				Directory.CreateDirectory(Application.persistentDataPath);
				db = new SQLiteConnection(path);
				db.CreateTable<UProfile>();
				db.CreateTable<LInfo>();
				db.CreateTable<LScore>();
			}

			return db;
		}
	}
}

public class UProfile
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public string Name { get; set; }
	public string QuestionQueue { get; set; }
	public int SmiteCount { get; set; }
	public int LowCurrencyCount { get; set; }
	public int HighCurrencyCount { get; set; }
	public int SpecialsMask { get; set; }
	public int EquippedMask { get; set; }
	public int HasSeenTutorial { get; set; }
	public string Checksum { get; set; }
}

public class LInfo
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public int PlayerId { get; set; }
	public int LevelId { get; set; }
	public int SoulsSaved { get; set; }
	public int StatusRating { get; set; }
	public int Stars { get; set; }
	public int ItemMask { get; set; }
	public string Checksum { get; set; }
}

public class LScore
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public int LInfoId { get; set; }
	public DateTime Date { get; set; }
	public int Value { get; set; }
}
