/*
 * A lazily created singleton, not attached to any scene object, that lets components reach each
 * other. Its public Action fields serve as events, alongside shared references such as the current
 * player, puzzle and selected object, plus fixed movement settings. Components subscribe with +=
 * and -=, and because an Action with no subscribers is null, invoking one needs a null check.
 * Reset replaces the instance, so anything held by the old one, subscriptions included, is gone
 * for later callers of Instance.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class GameInstance
{
    private static GameInstance _Instance = null;
    public static GameInstance Instance
    {
        get
        {
            // Created on first access, so Instance never returns null.
            if (_Instance == null)
            {
                _Instance = new GameInstance();
            }

            return _Instance;
        }
    }

    /// <summary>
    /// Callers that kept a reference to the old instance still see its state; only Instance returns
    /// the new one.
    /// </summary>
    public void Reset()
    {
        _Instance = new GameInstance();
    }
    
    

    public Queue<Waypoint> WayPointQueue = new Queue<Waypoint>();
    public Action<Waypoint> HandleMoveTo;
    public Action HandleMoveStart;
    public Action<string, SelectableInventoryItem> HandleInventoryObjectBeingExamined;
    public Action<string> HandleInventoryObjectAdded;
    public Action<string> HandleObjectBeingExamined;
    public Action<string> HandleLeavingObjectExamined;
    public Action<string> HandleObjectTransitionToOrigin;
    public Action HandleLeavingObjectInspector;
    public Action<Material> HandleInteractorHighlighted;
    public Action HandleInteractorUnHighlighted;
    public Action<Material> HandleInteractorSelected;
    public Action<Material> HandleInteractorUnSelected;
    public Action HandleLeavingInventory;
    public Action<string> HandlePuzzlesCompleted;
    public Action HandleObjectReturnedToOriginalRotation;
    public Action HandleSubtitleFinishedShowing;
    public Action HandleSubtitleStartedShowing;
    public Action <InventoryMenuItem> HandleInventoryMenuItemSelected;
    public Action <InventoryMenuItem> HandleInventoryMenuItemUnSelected;
    public Action <InventoryMenuItem> HandleSecondaryInventoryCarouselSpawned;
    public Action HandleSecondaryInventoryCarouselClosed;
    public Action <InventoryInterface> HandleInventoryOpened;
    public Action HandleTransitionToIAPScene;
    public Action HandleTransitionFromIAPScene;
    /// <summary>
    /// Delivers a SwipeType; FinalDoorLock subscribes to it while one of its locks is selected.
    /// </summary>
    public Action<SwipeType> ControllerSwipeEvent;
    public SelectableObject CurrentlySelectedObject;
    public string CurrentlyInspectedInventoryItem;
    public InventoryRoom InventoryRoomReference;


    public IPuzzle CurrentPuzzle { get; set; }
    public Player CurrentPlayer { get; set; }

    public MusicFader MusicFader { get; set; }
    
    

    /// <summary>
    /// A fixed value that nothing here changes.
    /// </summary>
    public float MovementSpeed
    {
        get { return 1.39f; }
    }

    public bool OnlyShowImmediateWaypoints
    {
        get { return true; }
    }
    
    public bool UseFlashMovement
    {
        get { return false; }
    }

    /// <summary>
    /// Reads through CurrentPlayer, so it throws a NullReferenceException until a player is
    /// assigned.
    /// </summary>
    public SubtitleManager Subtitles
    {
        get { return CurrentPlayer.Subtitles; }
    }
}
