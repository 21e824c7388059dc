/*
 * Keeps held items as two parallel lists, item names and parent names, where index i in one
 * matches index i in the other. A lazily created singleton loads both lists from PersistentData,
 * and every addition or removal writes them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory {
    private List<string> _PrefabNames = new List<string>();
    private List<string> _ParentLookup = new List<string>();
    private static Inventory _Instance = null;

    public Inventory () {
        _PrefabNames = PersistentData.Instance.InventoryPrefabs;
        _ParentLookup = PersistentData.Instance.InventoryParentLookup;
    }

    public static Inventory Instance{
        get {
            if (_Instance == null) {
                _Instance = new Inventory ();
            }

            return _Instance;
        }
    }

    public bool HasPrefab(string inPrefabName) {
        List<string> prefabList = Instance.GetPrefabNames();
        foreach (var item in prefabList) {
            if (inPrefabName == item) {
                return true;
            }    
        }

        foreach (var parentItem in _ParentLookup) {
            if (inPrefabName == parentItem) {
                return true;
            }
        }


        return false;
    }

    public void AddToInventory(string inInventoryItem = null, string inInventoryParent = null) {
        // An item named "ReturnKeys" is stored as a null name, so later name lookups never match
        // it.
        if ( inInventoryItem != "ReturnKeys" )
        {
            _PrefabNames.Add( inInventoryItem );
        }
        else
        {
            _PrefabNames.Add( null );
        }

        // The parent is appended in every case, even when null, so both lists stay the same
        // length.
        _ParentLookup.Add (inInventoryParent);

        UpdatePersistentData ();
    }

    public void HandleObjectUsed(string inInventoryItem, bool parent = false) {

        if (parent) {

            // Walking backwards means RemoveAt only shifts entries already checked: matches at 1
            // and 3 remove 3 first, then 1.
            for( int i = _ParentLookup.Count - 1; i >= 0; i-- ) { 
                if ( _ParentLookup[i] != null && _ParentLookup[i].Equals(inInventoryItem) ) {
                    _PrefabNames.RemoveAt (i);
                    _ParentLookup.RemoveAt (i);
                }
            }
        } else {
            // Only the first entry with this name is removed, along with its parent.
            int lookupNum = _PrefabNames.IndexOf (inInventoryItem);
            if (lookupNum >= 0) {
                _PrefabNames.RemoveAt (lookupNum);
                _ParentLookup.RemoveAt (lookupNum);
            }
        }
        
        UpdatePersistentData ();
    }

    private void UpdatePersistentData() {
        PersistentData.Instance.InventoryPrefabs = _PrefabNames;
        PersistentData.Instance.InventoryParentLookup = _ParentLookup;
    }

    public List<string> GetPrefabNames() {
        // Returns a copy, so callers cannot change the stored list.
        return new List<string>(_PrefabNames);
    }

    public string GetInventoryParent(int itemNum) {
        return _ParentLookup [itemNum];
    }




}
