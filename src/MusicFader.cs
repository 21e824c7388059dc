/*
 * Picks looping room ambience from the player's current room and cross-fades between two audio
 * sources. Update polls the player's waypoint room and the doll-on-bed scare flag, and either
 * change runs NewRoomCheck, which maps the room to a clip or to silence through PlayMusic.
 * PlayMusic alternates the two sources using _CurrentPlayingIndex, fading the old one down and the
 * new one up in coroutines that raise completion callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicFader : MonoBehaviour 
{
	public System.Action OnFadeUpCompleted;
	public System.Action OnFadeDownCompleted;

	[SerializeField]
	AudioClip[] RoomAmbiences;

	[SerializeField]
	private int _CurrentPlayingIndex = -1;
	[SerializeField]
	private AudioSource[] _AudioSources = new AudioSource[2];
	[SerializeField]
	private float _FadeTime = 1.0f;

	Waypoint.Room currentRoom;
	bool dollScareDone = false;
	bool bathroomScareDone = false;

	private void Awake()
	{
		// Registering in Awake makes the fader reachable through GameInstance before the Start
		// methods of other scene objects run.
		GameInstance.Instance.MusicFader = this;
	}

	private void Start()
	{
		dollScareDone = PersistentData.Instance.GetScareSeen("DollOnBedScare");
		// The bathroom flag is read only here, while the doll flag is also polled every frame in
		// Update.
		bathroomScareDone = PersistentData.Instance.GetScareSeen("BathroomScare");
		currentRoom = GameInstance.Instance.CurrentPlayer.CurrentWaypoint.OwnerRoom;
		NewRoomCheck();
	}

	private void Update()
	{
		if (!dollScareDone && PersistentData.Instance.GetScareSeen("DollOnBedScare"))
		{
			currentRoom = GameInstance.Instance.CurrentPlayer.CurrentWaypoint.OwnerRoom;
			dollScareDone = true;
			NewRoomCheck();
		}

		if(GameInstance.Instance.CurrentPlayer.CurrentWaypoint.OwnerRoom != currentRoom)
		{
			currentRoom = GameInstance.Instance.CurrentPlayer.CurrentWaypoint.OwnerRoom;
			NewRoomCheck();
		}
	}

	void NewRoomCheck()
	{
		print("New music check.");
		// RoomAmbiences needs at least three clips: index 0 for the bedroom, 1 for the hallway and
		// 2 for the bathroom.
		switch (currentRoom)
		{
			case Waypoint.Room.Bedroom:
				if (dollScareDone)
				{
					PlayMusic(RoomAmbiences[0]);
					print("Play Bedroom");
				}
				else
				{
					PlayMusic(null);
				}
				break;
			case Waypoint.Room.Hallway:
				PlayMusic(RoomAmbiences[1]);
				print("Play Hallway");
				break;
			case Waypoint.Room.Bathroom:
				if (bathroomScareDone)
				{
					PlayMusic(RoomAmbiences[2]);
					print("Play Bathroom");
				}
				else
				{
					PlayMusic(null);
				}
				break;
			default:
				print("Nope. Stop music.");
				PlayMusic(null);
				break;
		}
	}

	/// <summary>
	/// _CurrentPlayingIndex is -1 while silent, else the source that is playing or fading up; with
	/// source 0 playing, a new clip fades 0 down, loads into source 1, fades it up and sets the
	/// index to 1. A null clip while silent does nothing.
	/// </summary>
	public void PlayMusic(AudioClip inMusicClip)
	{
		// Play
		if (inMusicClip)
		{
			// First time playing
			if (_CurrentPlayingIndex < 0)
			{
				_AudioSources[0].clip = inMusicClip;
				_CurrentPlayingIndex = 0;
				StartCoroutine(FadeUp(_AudioSources[0]));
			}
			else
			{
				// Get the non-playing index
				int NonPlayingIndex = _CurrentPlayingIndex == 0 ? 1 : 0;

				// Fade down the previous music
				StartCoroutine(FadeDown(_AudioSources[_CurrentPlayingIndex]));

				// Load the new sound into the second audio source
				_AudioSources[NonPlayingIndex].clip = inMusicClip;

				// Fade up Audio Source 2
				StartCoroutine(FadeUp(_AudioSources[NonPlayingIndex]));

				// Set current playing index
				_CurrentPlayingIndex = NonPlayingIndex;
			}
			
		}
		// Stop
		else if(_CurrentPlayingIndex > -1)
		{
			StartCoroutine(FadeDown(_AudioSources[_CurrentPlayingIndex]));
			_CurrentPlayingIndex = -1;
		}
	}

	IEnumerator FadeDown(AudioSource inAudioSource)
	{
		// 20 steps of 0.05 with a 0.1 s wait after each make the fade about 2 seconds long. A source
		// that is given a new clip meanwhile is left to that clip's fade-up.
		for (float volume = 1.0f; volume >= 0.0f; volume -= 0.05f)
		{
			inAudioSource.volume = volume;
			yield return new WaitForSeconds(0.1f);
			if (_CurrentPlayingIndex > -1 && _AudioSources[_CurrentPlayingIndex] == inAudioSource)
			{
				yield break;
			}
		}

		inAudioSource.Stop();

		if (OnFadeDownCompleted != null)
		{
			OnFadeDownCompleted();
		}
	}

	IEnumerator FadeUp(AudioSource inAudioSource)
	{
		// Play starts before the first volume step, so the clip begins at volume 0 and climbs by
		// 0.05 every 0.1 s.
		inAudioSource.Play();

		for (float volume = 0.0f; volume <= 1.0f; volume += 0.05f)
		{
			inAudioSource.volume = volume;
			yield return new WaitForSeconds(0.1f);
		}

		if (OnFadeUpCompleted != null)
		{
			OnFadeUpCompleted();
		}
	}

	
}
