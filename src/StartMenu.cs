/*
 * Hides the start menu and advances the interrogation room when the player starts or continues. It
 * does the same at once in Start when PersistentData reports a return from the game. StartNewGame
 * and ContinueGame run identical steps.
 */
using UnityEngine;

public class StartMenu : MonoBehaviour {

    [SerializeField]
    InterrogationRoom _RoomScript;

    public void Start()
    {

        if(PersistentData.Instance.ComingFromGame)
        {
            gameObject.SetActive(false);
            _RoomScript.HandleProgress();
        }
    }

    public void StartNewGame()
    {
        _RoomScript.HandleProgress();
        gameObject.SetActive(false);
    }

    public void ContinueGame()
    {
        _RoomScript.HandleProgress();
        gameObject.SetActive(false);
    }
}
