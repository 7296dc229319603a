using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The players' photos of the leaderboard rows, by fb_id. No photo is downloaded: each row gets a blank photo.
/// </summary>
public class ELNETROLoadPhotos
{
	private static ELNETROLoadPhotos _instance = null;

	public static ELNETROLoadPhotos Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ELNETROLoadPhotos();
			}
			return _instance;
		}
	}

	private const int photoSize = 50;
	private Dictionary<string, Sprite> photos = new Dictionary<string, Sprite>();
	private Sprite emptyPhoto = null;

	public int Count
	{
		get { return photos.Count; }
	}

	public void LoadResources(ArrayList rows, Action done)
	{
		photos.Clear();
		foreach (Hashtable row in rows)
		{
			string fbId = Convert.ToString(row["fb_id"]);
			photos[fbId] = NewPhoto("photo_" + fbId);
		}
		if (done != null)
		{
			done();
		}
	}

	// A photo not loaded yet is the sprite named "emptyPhoto".
	public Sprite LoadPNG(string fbId)
	{
		Sprite photo;
		if (fbId != null && photos.TryGetValue(fbId, out photo))
		{
			return photo;
		}
		if (emptyPhoto == null)
		{
			emptyPhoto = NewPhoto("emptyPhoto");
		}
		return emptyPhoto;
	}

	private static Sprite NewPhoto(string name)
	{
		Sprite photo = Sprite.Create(new Texture2D(photoSize, photoSize), new Rect(0, 0, photoSize, photoSize), new Vector2(0.5f, 0.5f));
		photo.name = name;
		return photo;
	}
}
