/*
 * Keeps one callback behind a lazily created shared instance, where subscribing replaces any
 * earlier callback and publishing invokes it if one is set.
 */
using System;

public class PurchaseControllerEventsPull
{
    private static PurchaseControllerEventsPull _instance;
    private Action _updateData;
    
    public static PurchaseControllerEventsPull Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PurchaseControllerEventsPull();
            }
            return _instance;
        }
    }

    public void SubscibeUpdateData (Action callback)
    {
        // Plain assignment keeps only the latest callback.
        _updateData = callback;
    }
    
    public void UnSubscibeUpdateData ()
    {
        // The next Instance read builds a new object that has no callback.
        _instance = null;
    }

    public void PublishUpdateData()
    {
        if (_updateData != null)
        {
            _updateData();
        }
    }
}
