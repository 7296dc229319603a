/*
 * Maps SOUNDS_LIST and MUSICS_LIST values to clip names by using each enum value's integer as an
 * index into fixed ArrayLists filled by the static constructor. Any value outside a list returns
 * null.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;

public static class SoundsArr
{
	static ArrayList _soundsArr;
    static ArrayList _musicsArr;

	static SoundsArr()
	{
        // Lookup is purely positional, so entry order must match the SOUNDS_LIST integer values,
        // and inserting a name shifts every later member.
        _soundsArr = new ArrayList { 
            "new-123",
            "new-4",
            "score",
            "stop",
            "throw-1",
            "throw-2",
            "throw-3",
            "throw-4",
            "bang",
            "laser",
            "appear",
            "announce",
            "menu",
            "null1",
            "null2",
            "appear",
            "bangmini",
            "aliens",
            "beep_1",
            "beep_2",
            "beep_3",
            "monster_1",
            "monster_2",
            "progression",
            "progression-short",
            "popup"
        };

        _musicsArr = new ArrayList{
            "theme-0",
            "theme-1",
            "theme-2",
            "complete-m",
            "fail"
        };
	}
	
	public static string SoundsListToString(SOUNDS_LIST item)
	{
		int v = (int)item;

		// Negative or too-large values give null rather than throwing.
		if (v >= 0 && v < _soundsArr.Count)
		{
			return (string)_soundsArr[v];
		}
		
		return null;
	}

    public static string MusicsListToString(MUSICS_LIST item)
    {
        int v = (int)item;

        if (v >= 0 && v < _musicsArr.Count)
        {
            return (string)_musicsArr[v];
        }

        return null;
    }
}
