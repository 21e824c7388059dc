/*
 * Tracks which inventory view the player is in and switches between a primary and a secondary
 * carousel when GameInstance raises events. Start registers this room, subscribes the handlers and
 * then hides the room. HandleInventoryOpened must supply the primary carousel before a secondary
 * one spawns, because both spawning and closing use it. Selecting an item records the current
 * state and spawns an inspection panel; unselecting restores the recorded state. The app button
 * closes an open secondary carousel, which is destroyed after it shrinks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryRoom : MonoBehaviour
{
    public enum State
    {
        ItemCarousel,
        ItemInspection,
        SecondaryCarousel,
    }

    [SerializeField] Transform _PlayerPosition;
    [SerializeField] InventoryMenuItemSelectedInterface _SelectedMenuItemPrefab;

    State _State;
    /// <summary>
    /// Holds the state from before the latest item selection, for HandleInventoryMenuItemUnSelected
    /// to restore.
    /// </summary>
    State _PreviousState;
    InventoryMenuItemSelectedInterface _SpawnedInspectedMenuPrefab;
    GameObject _PlayerCamera;
    InventoryInterface _SecondaryCarousel;
    InventoryInterface _PrimaryCarousel;

    void Start()
    {
        GameInstance.Instance.InventoryRoomReference = this;
        GameInstance.Instance.HandleInventoryMenuItemSelected += HandleInventoryMenuItemSelected;
        GameInstance.Instance.HandleInventoryMenuItemUnSelected += HandleInventoryMenuItemUnSelected;
        GameInstance.Instance.HandleSecondaryInventoryCarouselSpawned += HandleSecondaryInventoryCarouselSpawned;
        GameInstance.Instance.HandleSecondaryInventoryCarouselClosed += HandleSecondaryInventoryCarouselClosed;
        GameInstance.Instance.HandleInventoryOpened += HandleInventoryOpened;

        // The handlers stay subscribed while the object is inactive, but Update does not run until
        // it is activated again.
        gameObject.SetActive(false);

        _PlayerCamera = GameObject.FindGameObjectWithTag("MainCamera");
    }

    void HandleInventoryOpened(InventoryInterface inInterface)
    {
        _PrimaryCarousel = inInterface;
    }

    IEnumerator SpawnItemSelectedInterface(InventoryMenuItem inItemSelected)
    {
        // The state is already ItemInspection during this 0.6 second wait.
        yield return new WaitForSeconds(0.6f);
        _SpawnedInspectedMenuPrefab = Instantiate(_SelectedMenuItemPrefab);
        // The panel appears 1.25 units in front of the camera, along its forward direction.
        _SpawnedInspectedMenuPrefab.transform.position = _PlayerCamera.transform.position + _PlayerCamera.transform.forward * 1.25f;
        _SpawnedInspectedMenuPrefab.SetItem(inItemSelected);
    }

    void HandleInventoryMenuItemSelected(InventoryMenuItem inItemSelected)
    {
        _PreviousState = _State;
        _State = State.ItemInspection;

        StartCoroutine(SpawnItemSelectedInterface(inItemSelected));
    }

    void HandleInventoryMenuItemUnSelected(InventoryMenuItem inItemSelected)
    {
        _State = _PreviousState;
    }

    void HandleSecondaryInventoryCarouselSpawned(InventoryMenuItem inCarouselItemSelected)
    {
        _State = State.SecondaryCarousel;

        GameObject inst = Instantiate(inCarouselItemSelected.CarouselInterface.gameObject, GameInstance.Instance.CurrentPlayer.InventorySpawnPoint.position, Quaternion.identity);

        _SecondaryCarousel = inst.GetComponent<InventoryInterface>();
        _SecondaryCarousel.InventoryWheelParent = GameInstance.Instance.CurrentPlayer.InventorySpawnPoint;

        StartCoroutine(_PrimaryCarousel.Shrink());
        StartCoroutine(_SecondaryCarousel.Reappear());
        // With the primary carousel unsubscribed, input goes only to the secondary one until the
        // close handler subscribes the primary again.
        _PrimaryCarousel.UnsubscribeDelegates();
    }

    void HandleSecondaryInventoryCarouselClosed()
    {
        _State = State.ItemCarousel;
        StartCoroutine(_PrimaryCarousel.Reappear());
        StartCoroutine(_SecondaryCarousel.Shrink());
        _SecondaryCarousel.UnsubscribeDelegates();
        _PrimaryCarousel.SubscribeDelegates();

        // Destruction waits 0.7 seconds, so the Shrink coroutine started above runs for that long
        // first.
        Invoke("DeleteSecondaryCarousel", 0.7f);
    }

    void DeleteSecondaryCarousel()
    {
        Destroy(_SecondaryCarousel.gameObject);
        _SecondaryCarousel = null;
    }

	void Update()
	{
        if (_State == State.SecondaryCarousel && GvrController.AppButtonDown)
        {
            // Closing goes through GameInstance, so every subscriber reacts, including
            // HandleSecondaryInventoryCarouselClosed here.
            GameInstance.Instance.HandleSecondaryInventoryCarouselClosed();
        }
	}

    public Transform PlayerPosition { get { return _PlayerPosition; } }

    public State InventoryState { get { return _State; } }
}
