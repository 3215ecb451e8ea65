/*
 * Plays background and battle music on this object's AudioSource, switching tracks by string key
 * through SetMusic. SetMusic assigns the new clip and flags it for deferred playback, and Update
 * starts it once the source is idle and the clip is ready. Battle and boss themes may open with a
 * non-looping intro, which leads into the looping track from its start. The background track's
 * position is saved whenever SetMusic runs while it is the clip, and is restored on returning to
 * it. Volume follows the game manager's music setting, polled each frame.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public AudioClip musicBG;
	public AudioClip musicBattleIntro;
	public AudioClip musicBattleLoop;
	public AudioClip musicBattleSuccess;
	public AudioClip musicBattleBossIntro;
	public AudioClip musicBattleBossLoop;
	
	private bool currentSongLeadsIntoLoop;
	/// <summary>
	/// -1 means no background position has been saved yet; SetMusic restores only values above it.
	/// </summary>
	private int audioClipPausedSampleTime = -1;
	private bool deferredPlayUntilStreaming;
	/// <summary>
	/// Start sets this to -1, so the first Update sees a change and applies the manager's volume.
	/// </summary>
	private float currentVolume;
	
	public float defaultVolume = 0.5f;
	
    // Use this for initialization
    private void Start()
	{
		SetMusic("bg");
		currentVolume = -1.0f;	
		
		SetLoop(true);
        PlayMusic();
	}

    // Update is called once per frame
    private void Update()
	{
		if (currentVolume != TrashersGameManager.Instance.getMusicVol_2()){
			currentVolume = TrashersGameManager.Instance.getMusicVol_2();
			SetSoundVolume(currentVolume);
		}
		
		// Plays only once the source has stopped and the clip's data is ready, as when a streamed
		// clip has finished loading.
		if (deferredPlayUntilStreaming && !audio.isPlaying && audio.clip.isReadyToPlay) {
            deferredPlayUntilStreaming = false;
            PlayMusic();
        }
		
		// Once an intro has played to its end, and so stopped, calling SetMusic with the same key
		// again switches to the matching loop.
		if (currentSongLeadsIntoLoop && !deferredPlayUntilStreaming) {
			if (audio.clip == musicBattleIntro) {
				if (!audio.isPlaying) {
					SetMusic("battle");
				}
			}
			else if (audio.clip == musicBattleBossIntro) {
				if (!audio.isPlaying) {
					SetMusic("boss");
				}
			}
		}
	}
	
	private bool PlayMusic()
	{
		// With no clip assigned nothing plays, and callers get false.
		if (!audio.clip) {
			return false;	
		}
		
        audio.Play();	
		return true;
	}
	
	private bool PauseMusic() {
		if (audio.isPlaying) {
			audio.Pause();
		}
		return true;
	}
	
	private bool StopMusic() {
		if (audio.isPlaying) {
			audio.Stop();
		}
		return true;
	}

	private bool ToggleMusic() {
		if (!audio.clip) {
			return false;
		}
		
		if (audio.isPlaying) {
			PauseMusic();
		}
		else {
			PlayMusic();
		}
		
		return true;
	}

	private void SetMusic(string index) {
        //Keeps track of time before going to another song
		if (audio.clip == musicBG) {
			audioClipPausedSampleTime = audio.timeSamples;
		}
		
		bool songChanged = false;
		
		if ((index == "bg") && (audio.clip != musicBG)) {
			if (musicBG) {
				audio.clip = musicBG;
				songChanged=true;
				currentSongLeadsIntoLoop = false;
				SetLoop(true);
			}
			else {
				Debug.Log("musicBG does not exist, assign it in the gameObject");
			}
		}
		else if (index == "battle") {
			if (musicBattleIntro && musicBattleLoop) {
				// Calling "battle" while the loop is playing lands here and restarts the intro,
				// since only the intro clip counts as "already on battle".
				if (audio.clip != musicBattleIntro) {
					audio.clip = musicBattleIntro;
					songChanged = true;
					if (musicBattleLoop) {
						currentSongLeadsIntoLoop=true;
					}
					SetLoop(false);
				}
				else {
					audio.clip = musicBattleLoop;
					audio.timeSamples = 0;
					songChanged = true;
					currentSongLeadsIntoLoop=false;
					SetLoop(true);
				}
			}
			else if(!musicBattleIntro && musicBattleLoop) {
				audio.clip=musicBattleLoop;
				audio.timeSamples=0;
				songChanged = true;
				currentSongLeadsIntoLoop=false;
				SetLoop(true);
			}
			else {
				Debug.Log("musicBattleIntro and musicBattleLoop do not exist, assign them in the gameObject");
			}
		}
		else if ((index == "battlesuccess") && (audio.clip != musicBattleSuccess)) {
			if (musicBattleSuccess) {
				audio.clip = musicBattleSuccess;
				audio.timeSamples=0;
				songChanged = true;
				currentSongLeadsIntoLoop = false;
				SetLoop(true);
			}
			else {
				Debug.Log("musicBattleSuccess does not exist, assign it in the gameObject.");
			}
		}
		else if (index == "boss") {
			if (musicBattleBossIntro && musicBattleBossLoop) {
				if (audio.clip != musicBattleBossIntro) {
					audio.clip = musicBattleBossIntro;
					songChanged = true;
					if (musicBattleBossLoop) {
						currentSongLeadsIntoLoop=true;
					}
					SetLoop(false);
				}
				else {
					audio.clip = musicBattleBossLoop;
					audio.timeSamples = 0;
					songChanged = true;
					currentSongLeadsIntoLoop = false;
					SetLoop(true);
				}
			}
			else if(!musicBattleBossIntro && musicBattleBossLoop) {
				audio.clip=musicBattleBossLoop;
				audio.timeSamples=0;
				songChanged = true;
				currentSongLeadsIntoLoop = false;
				SetLoop(true);
			}
			else {
				Debug.Log("musicBattleBossIntro and musicBattleBossLoop do not exist, assign them in the gameObject");
			}
		}

		if(songChanged){
		// Example: leaving the background at sample 441000 for a battle saves 441000, and a later
		// SetMusic("bg") resumes from there.
		if(audioClipPausedSampleTime>-1 && audio.clip==musicBG){
			audio.timeSamples=audioClipPausedSampleTime;
		}
		deferredPlayUntilStreaming = true;
		}
	}
	
	private float GetVolume() {
		return audio.volume;
	}
	
	public void SetSoundVolume(float volume){
    	// Clamps out-of-range values instead of rejecting them, and sets every AudioSource on the
    	// object, unlike SetVolume, which touches only the main one.
    	if (volume < 0) {
            volume = 0;
            Debug.Log("MusicManager::SetVolume: Can't set volume to a negative value!");
        }
        else if (volume > 1.0f) {
            volume = 1;
            Debug.Log("MusicManager::SetVolume: Can't set volume over 1.0!");
        }
		
		AudioSource[] s = GetComponents<AudioSource>();
		
		for(int i = 0; i < s.Length; i++) {
			s[i].volume = volume;
		}
    }

	private bool SetVolume(float vol) {
		if (vol < 0) {
            Debug.Log("MusicManager::SetVolume: Can't set volume to a negative value!");
			return false;
        }
        else if (vol > 1.0f) {
            Debug.Log("MusicManager::SetVolume: Can't set volume over 1.0!");
			return false;
        }
		
		audio.volume = vol;
		
		return true;
	}

	private bool SetLoop(bool canLoop) {
		// Returns the requested value, not a success flag.
		audio.loop = canLoop;
		return canLoop;
	}
}
