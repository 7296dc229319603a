/*
 * A lazily created shared instance relays three notifications: a level update broadcast to every
 * subscriber with a level number, and two single-slot callbacks where each new subscription
 * replaces the last. Publishing with nobody subscribed does nothing.
 */
using System;
using System.Collections.Generic;

public class LevelsSettingsEventsPull
{




    //callbacke для обновления уровней.

    private List<Action<int>> _needUpdate;

    public void SubscibeUpdateLevels(Action<int> callback)
    {
        if (_needUpdate == null)
        {
            _needUpdate = new List<Action<int>>();
        }

        // Duplicates are not checked, so a callback added twice runs twice per publish.
        _needUpdate.Add(callback);

    }


    /// <summary>
    /// Called without an argument, subscribers receive -1.
    /// </summary>
    public void PublishUpdateLevels(int levelnum=-1)
    {
        if (_needUpdate != null)
            foreach (Action<int> callback in _needUpdate)
            {
                callback(levelnum);
            }
    }



    //callbacke для обновления уровней.

    private Action _needOneUpdate;



    public void SubscibeUpdateOneLevel(Action callback)
    {
        // Overwrites any earlier subscriber instead of adding one.
        _needOneUpdate = callback;
    }


    public void PublishUpdateOneLevel()
    {
        if (_needOneUpdate != null)
            _needOneUpdate();
    }



    private Action _targetPlay;



    public void SubscibeTargetPlay(Action callback)
    {
        _targetPlay = callback;
    }

    public void UnSubscibeTargetPlay()
    {
        _targetPlay = null;
    }

    public bool PublishTargetPlay()
    {
        if (_targetPlay != null)
        {
            _targetPlay();
            // True only when a callback was set and has run, so callers learn whether anyone
            // received it.
            return true;
        }

        return false;
        
    }




    private static LevelsSettingsEventsPull _instance;

    public static LevelsSettingsEventsPull Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LevelsSettingsEventsPull();
            }

            return _instance;
        }
    }

    public static void Destroy()
    {
        // The next Instance access creates a fresh object with no subscribers.
        _instance = null;
    }


}
