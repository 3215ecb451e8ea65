/*
 * Plays, stops and queries sound effects on the AudioSource components attached to this object,
 * picking clips through the TruckSounds, GusSounds, NicoSounds, TrashSounds and CombatSounds
 * enums. Each public call turns its enum into an AudioClip through the matching
 * GetClipFromClipEnum overload, then works on the sources returned by GetComponents<AudioSource>.
 * PlaySound skips a clip already looping on some source, takes a source from GetOpenSource, and
 * sets clip, loop and volume before playing, either at once or after a wait in PlayDelayed. Update
 * polls TrashersGameManager for the sound volume and pushes changes to every source, so all
 * sources share one volume setting.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	/// <summary>
	/// Each sound enum has its own set of PlaySound, StopPlaying, GetClipTime, ClipIsPlaying and
	/// GetClipFromClipEnum overloads.
	/// </summary>
	public enum TruckSounds{
		Idle, Peel, Move, Pickup, Extend, Obstacle, Horn
	}
	
	public enum GusSounds{
		AttackOne, AttackTwo, AttackThree, HitHard, HitGoo, Death, Victory
	}
	
	public enum NicoSounds{
		AttackOne, AttackTwo, AttackThree, HitHard, HitGoo, Death, Victory
	}

	public enum TrashSounds{
		Correct, Wrong
	}
	
	public enum CombatSounds{
		Explosion, EnemyHit, Splat, Squawk, TrashHit, Burp
	}
	
	/// <summary>
	/// Resolved to scene objects by tag in GetEntityFromEnum.
	/// </summary>
	public enum CoreEntities {
		Gus, Nico, Gertrude, Skiff
	}
	
	public AudioClip clipTruckIdle;
	public AudioClip clipTruckPeel;
	public AudioClip clipTruckMove;
	public AudioClip clipTruckPickup;
	public AudioClip clipTruckExtend;
	public AudioClip clipTruckObstacle;
	public AudioClip clipTruckHorn;

	public AudioClip clipGusAttackOne;
	public AudioClip clipGusAttackTwo;
	public AudioClip clipGusAttackThree;
	public AudioClip clipGusHitHard;
	public AudioClip clipGusHitGoo;
	public AudioClip clipGusDeath;
	/// <summary>
	/// Array-backed sounds are picked at random on every lookup; an empty array makes
	/// Random.Range(0, 0) return 0 and the index throws.
	/// </summary>
	public AudioClip[] clipGusVictory;

	public AudioClip clipNicoAttackOne;
	public AudioClip clipNicoAttackTwo;
	public AudioClip clipNicoAttackThree;
	public AudioClip clipNicoHitHard;
	public AudioClip clipNicoHitGoo;
	public AudioClip clipNicoDeath;
	public AudioClip[] clipNicoVictory;

	public AudioClip clipTrashCorrect;
	public AudioClip clipTrashWrong;

	public AudioClip clipExplosion;
	public AudioClip[] clipEnemyHit;
	public AudioClip[] clipSplat;
	public AudioClip[] clipSquawk;
	public AudioClip[] clipTrashHit;
	public AudioClip[] clipBurp;
	
	/// <summary>
	/// Never assigned here, so it stays 0; the short overloads pass it only together with delay
	/// false, so it never sets a wait.
	/// </summary>
	private float defaultDelayTime;
	/// <summary>
	/// Seconds used by FadeIn to ramp a source from 0 to its target volume.
	/// </summary>
	public float fadeInTime = 1.0f;
	public float defaultVolume = 0.5f;
	/// <summary>
	/// Last volume read from the game manager and the default volume for the short PlaySound
	/// overloads; it stores the value as read, before SetSoundVolume clamps it.
	/// </summary>
	private float currentVolume = 0.5f;

	void Start () {
		// -1 never matches a valid setting, so the first Update always applies the manager's
		// volume to the sources.
		currentVolume = -1;
	}
	
	void Update () {
		// Polled every frame and applied only when the value changes, so sources are not rewritten
		// each frame.
		if(currentVolume != TrashersGameManager.Instance.getSoundVol()) {
			currentVolume = TrashersGameManager.Instance.getSoundVol();
			SetSoundVolume(currentVolume);
		}
	}

	/// <summary>
	/// Clamps to the 0 to 1 range, e.g. 1.3 becomes 1.0 and -0.2 becomes 0.0, before writing.
	/// </summary>
	public void SetSoundVolume(float volume) {
		if(volume < 0){
			volume = 0.0f;
			Debug.Log("MusicManager::SetVolume: Can't set volume to a negative value!");
		}
		else if(volume > 1){
			volume = 1.0f;
			Debug.Log("MusicManager::SetVolume: Can't set volume over 1.0!");
		}

		// Overwrites every source, including ones started with their own volume argument.
		foreach(AudioSource audio in GetComponents<AudioSource>())
			audio.volume = volume;
	}

	public void PlaySound(TruckSounds clipToPlay) {
		PlaySound(clipToPlay, false, currentVolume, false, false, defaultDelayTime);
	}

	public void PlaySound(TruckSounds clipToPlay, bool loopSound) {
		PlaySound(clipToPlay, loopSound, currentVolume, false, false, defaultDelayTime);
	}

	public void PlaySound(TruckSounds clipToPlay, bool loopSound, bool fadeIn) {
		PlaySound(clipToPlay, loopSound, currentVolume, fadeIn, false, defaultDelayTime);
	}
	
	public void PlaySound(TruckSounds clipToPlay, bool loopSound, float volume) {
		PlaySound(clipToPlay, loopSound, volume, false, false, defaultDelayTime);
	}

	/// <summary>
	/// Full Truck overload that the four shorter ones forward to; fade-in is forced off below, so
	/// fadeIn has no effect for truck sounds.
	/// </summary>
	public void PlaySound(TruckSounds clipToPlay, bool loopSound, float volume, bool fadeIn, bool delay, float delayTime) {
		AudioSource[] sourcesOnPlayer = new AudioSource[transform.GetComponents<AudioSource>().Length];
		//Ensure fade-in only works for long music (background tracks), not for sound effects.
		fadeIn = false;

		//First of all, check if the sound we're trying to start up is already playing on another AudioSource on the Truck; stop duplicates.
		//The exception to this is when the sound does not loop, in which case it's almost certainly a 'fire'-style event (like collisions) for which overlap is expected.
		sourcesOnPlayer = transform.GetComponents<AudioSource>();
		// Only a source that is playing, looping and holding the same clip blocks the call;
		// one-shot copies may overlap freely.
		for(int i = 0; i < sourcesOnPlayer.Length; i++) {
			if(GetClipFromClipEnum(clipToPlay) == sourcesOnPlayer[i].clip && sourcesOnPlayer[i].isPlaying && sourcesOnPlayer[i].loop) {
				return;
			}
		}
		
		// Immediate path: the source is chosen now; the delayed path chooses one after the wait.
		if(!delay) {
			AudioSource openSource = new AudioSource();
			openSource = GetOpenSource(sourcesOnPlayer);
			// With every source looping there is none to play on, and the sound is dropped.
			if (openSource == null)
				return;
			
			openSource.clip = GetClipFromClipEnum(clipToPlay);
			
			// An unassigned clip field leaves the source holding null and nothing plays.
			if (openSource.clip) {
				openSource.loop = loopSound;

				//Fade In?
				if(fadeIn) {
					openSource.volume = 0;
					// Volume starts at 0 and FadeIn raises it while the clip plays.
					StartCoroutine(FadeIn(openSource, volume, fadeInTime));
				}
				else {
					openSource.volume = volume;
				}
				
				openSource.Play ();
			}
		}
		else {
			// The clip is resolved now, before the wait, while the source is picked only when the
			// wait ends.
			StartCoroutine(PlayDelayed(GetClipFromClipEnum(clipToPlay), loopSound, volume, fadeIn, delayTime));
		}
	}

	public void PlaySound(GusSounds clipToPlay) {
		PlaySound(clipToPlay, false, currentVolume, false, false, defaultDelayTime);
	}
	
	public void PlaySound(GusSounds clipToPlay, bool loopSound) {
		PlaySound(clipToPlay, loopSound, currentVolume, false, false, defaultDelayTime);
	}
	
	public void PlaySound(GusSounds clipToPlay, bool loopSound, bool fadeIn) {
		PlaySound(clipToPlay, loopSound, currentVolume, fadeIn, false, defaultDelayTime);
	}
	
	public void PlaySound(GusSounds clipToPlay, bool loopSound, float volume) {
		PlaySound(clipToPlay, loopSound, volume, false, false, defaultDelayTime);
	}
	
	/// <summary>
	/// Same steps as the truck overload, except the fadeIn argument is honoured.
	/// </summary>
	public void PlaySound(GusSounds clipToPlay, bool loopSound, float volume, bool fadeIn, bool delay, float delayTime) {
		AudioSource[] sourcesOnPlayer = new AudioSource[transform.GetComponents<AudioSource>().Length];
		
		//First of all, check if the sound we're trying to start up is already playing on another AudioSource on the Character; stop duplicates.
		//The exception to this is when the sound does not loop, in which case it's almost certainly a 'fire'-style event for which overlap is expected.
		sourcesOnPlayer = transform.GetComponents<AudioSource>();
		for(int i = 0; i < sourcesOnPlayer.Length; i++) {
			// For Victory, each GetClipFromClipEnum call draws its own random clip, so the clip
			// compared here and the one assigned below may differ.
			if(GetClipFromClipEnum(clipToPlay) == sourcesOnPlayer[i].clip && sourcesOnPlayer[i].isPlaying && sourcesOnPlayer[i].loop) {
				return;
			}
		}
		
		if(!delay) {
			AudioSource openSource = new AudioSource();
			openSource = GetOpenSource(sourcesOnPlayer);
			if (openSource == null)
				return;
			
			openSource.clip = GetClipFromClipEnum(clipToPlay);
			
			if (openSource.clip) {
				openSource.loop = loopSound;

				//Fade In?
				if(fadeIn) {
					openSource.volume = 0;
					StartCoroutine(FadeIn(openSource, volume, fadeInTime));
				}
				else {
					openSource.volume = volume;
				}
				
				openSource.Play ();
			}
		}
		else {
			StartCoroutine(PlayDelayed(GetClipFromClipEnum(clipToPlay), loopSound, volume, fadeIn, delayTime));
		}
	}

	public void PlaySound(NicoSounds clipToPlay) {
		PlaySound(clipToPlay, false, currentVolume, false, false, defaultDelayTime);
	}
	
	public void PlaySound(NicoSounds clipToPlay, bool loopSound) {
		PlaySound(clipToPlay, loopSound, currentVolume, false, false, defaultDelayTime);
	}
	
	public void PlaySound(NicoSounds clipToPlay, bool loopSound, bool fadeIn) {
		PlaySound(clipToPlay, loopSound, currentVolume, fadeIn, false, defaultDelayTime);
	}
	
	public void PlaySound(NicoSounds clipToPlay, bool loopSound, float volume) {
		PlaySound(clipToPlay, loopSound, volume, false, false, defaultDelayTime);
	}
	
	/// <summary>
	/// Same steps as the Gus overload, reading Nico clips.
	/// </summary>
	public void PlaySound(NicoSounds clipToPlay, bool loopSound, float volume, bool fadeIn, bool delay, float delayTime) {
		AudioSource[] sourcesOnPlayer = new AudioSource[transform.GetComponents<AudioSource>().Length];
		
		//First of all, check if the sound we're trying to start up is already playing on another AudioSource on the Character; stop duplicates.
		//The exception to this is when the sound does not loop, in which case it's almost certainly a 'fire'-style event for which overlap is expected.
		sourcesOnPlayer = transform.GetComponents<AudioSource>();
		for(int i = 0; i < sourcesOnPlayer.Length; i++) {
			if(GetClipFromClipEnum(clipToPlay) == sourcesOnPlayer[i].clip && sourcesOnPlayer[i].isPlaying && sourcesOnPlayer[i].loop) {
				return;
			}
		}
		
		if(!delay) {
			AudioSource openSource = new AudioSource();
			openSource = GetOpenSource(sourcesOnPlayer);
			if (openSource == null)
				return;
			
			openSource.clip = GetClipFromClipEnum(clipToPlay);
			
			if (openSource.clip) {
				openSource.loop = loopSound;
				
				//Fade In?
				if(fadeIn) {
					openSource.volume = 0;
					StartCoroutine(FadeIn(openSource, volume, fadeInTime));
				}
				else {
					openSource.volume = volume;
				}
				
				openSource.Play ();
			}
		}
		else {
			StartCoroutine(PlayDelayed(GetClipFromClipEnum(clipToPlay), loopSound, volume, fadeIn, delayTime));
		}
	}

	public void PlaySound(TrashSounds clipToPlay) {
		PlaySound(clipToPlay, false, currentVolume, false, false, defaultDelayTime);
	}
	
	public void PlaySound(TrashSounds clipToPlay, bool loopSound) {
		PlaySound(clipToPlay, loopSound, currentVolume, false, false, defaultDelayTime);
	}
	
	public void PlaySound(TrashSounds clipToPlay, bool loopSound, bool fadeIn) {
		PlaySound(clipToPlay, loopSound, currentVolume, fadeIn, false, defaultDelayTime);
	}
	
	public void PlaySound(TrashSounds clipToPlay, bool loopSound, float volume) {
		PlaySound(clipToPlay, loopSound, volume, false, false, defaultDelayTime);
	}
	
	/// <summary>
	/// Same steps as the Gus overload, reading trash clips.
	/// </summary>
	public void PlaySound(TrashSounds clipToPlay, bool loopSound, float volume, bool fadeIn, bool delay, float delayTime) {
		AudioSource[] sourcesOnPlayer = new AudioSource[transform.GetComponents<AudioSource>().Length];
		
		//First of all, check if the sound we're trying to start up is already playing on another AudioSource on the Character; stop duplicates.
		//The exception to this is when the sound does not loop, in which case it's almost certainly a 'fire'-style event for which overlap is expected.
		sourcesOnPlayer = transform.GetComponents<AudioSource>();
		for(int i = 0; i < sourcesOnPlayer.Length; i++) {
			if(GetClipFromClipEnum(clipToPlay) == sourcesOnPlayer[i].clip && sourcesOnPlayer[i].isPlaying && sourcesOnPlayer[i].loop) {
				return;
			}
		}
		
		if(!delay) {
			AudioSource openSource = new AudioSource();
			openSource = GetOpenSource(sourcesOnPlayer);
			if (openSource == null)
				return;
			
			openSource.clip = GetClipFromClipEnum(clipToPlay);
			
			if (openSource.clip) {
				openSource.loop = loopSound;
				
				//Fade In?
				if(fadeIn) {
					openSource.volume = 0;
					StartCoroutine(FadeIn(openSource, volume, fadeInTime));
				}
				else {
					openSource.volume = volume;
				}
				
				openSource.Play ();
			}
		}
		else {
			StartCoroutine(PlayDelayed(GetClipFromClipEnum(clipToPlay), loopSound, volume, fadeIn, delayTime));
		}
	}

	public void PlaySound(CombatSounds clipToPlay) {
		PlaySound(clipToPlay, false, currentVolume, false, false, defaultDelayTime);
	}
	
	public void PlaySound(CombatSounds clipToPlay, bool loopSound) {
		PlaySound(clipToPlay, loopSound, currentVolume, false, false, defaultDelayTime);
	}
	
	public void PlaySound(CombatSounds clipToPlay, bool loopSound, bool fadeIn) {
		PlaySound(clipToPlay, loopSound, currentVolume, fadeIn, false, defaultDelayTime);
	}
	
	public void PlaySound(CombatSounds clipToPlay, bool loopSound, float volume) {
		PlaySound(clipToPlay, loopSound, volume, false, false, defaultDelayTime);
	}
	
	/// <summary>
	/// Same steps as the Gus overload; most combat sounds come from arrays, so each lookup can
	/// return a different clip.
	/// </summary>
	public void PlaySound(CombatSounds clipToPlay, bool loopSound, float volume, bool fadeIn, bool delay, float delayTime) {
		AudioSource[] sourcesOnPlayer = new AudioSource[transform.GetComponents<AudioSource>().Length];
		
		//First of all, check if the sound we're trying to start up is already playing on another AudioSource on the Character; stop duplicates.
		//The exception to this is when the sound does not loop, in which case it's almost certainly a 'fire'-style event for which overlap is expected.
		sourcesOnPlayer = transform.GetComponents<AudioSource>();
		for(int i = 0; i < sourcesOnPlayer.Length; i++) {
			// Each loop pass calls GetClipFromClipEnum again, drawing a new random clip for
			// array-backed sounds.
			if(GetClipFromClipEnum(clipToPlay) == sourcesOnPlayer[i].clip && sourcesOnPlayer[i].isPlaying && sourcesOnPlayer[i].loop) {
				return;
			}
		}
		
		if(!delay) {
			AudioSource openSource = new AudioSource();
			openSource = GetOpenSource(sourcesOnPlayer);
			if (openSource == null)
				return;
			
			openSource.clip = GetClipFromClipEnum(clipToPlay);
			
			if (openSource.clip) {
				openSource.loop = loopSound;
				
				//Fade In?
				if(fadeIn) {
					openSource.volume = 0;
					StartCoroutine(FadeIn(openSource, volume, fadeInTime));
				}
				else {
					openSource.volume = volume;
				}
				
				openSource.Play ();
			}
		}
		else {
			StartCoroutine(PlayDelayed(GetClipFromClipEnum(clipToPlay), loopSound, volume, fadeIn, delayTime));
		}
	}
	
	/// <summary>
	/// Picks the first idle source; failing that, the first non-looping one, whose current clip is
	/// cut off when the caller replaces it. With sources [looping and playing, one-shot playing]
	/// the second is returned.
	/// </summary>
	public AudioSource GetOpenSource(AudioSource[] sources) {
		for (int i = 0; i < sources.Length; i++) {
			if (!sources[i].isPlaying) {
				return sources[i];
			}
		}
		
		//If all are taken, search for a non-looping AudioSource to use as a backup; worst case scenario we'll need to return null (i.e. all AudioSources in use, nothing we can do)
		for (int i = 0; i < sources.Length; i++) {
			// Looping sources are never taken over, so a running loop keeps playing.
			if (!sources[i].loop) {
				return sources[i];
			}
		}
		
		Debug.Log("SoundManager::GetOpenSource: No source available on player, only 2 available.");
		// Reached only when every source is playing a loop, or the array is empty.
		return null;
	}

	public void StopPlaying(TruckSounds clip) {
		StopPlaying(GetClipFromClipEnum(clip));
	}
	
	public void StopPlaying(GusSounds clip) {
		StopPlaying(GetClipFromClipEnum(clip));
	}
	
	public void StopPlaying(NicoSounds clip) {
		StopPlaying(GetClipFromClipEnum(clip));
	}
	
	public void StopPlaying(TrashSounds clip) {
		StopPlaying(GetClipFromClipEnum(clip));
	}
	
	public void StopPlaying(CombatSounds clip) {
		StopPlaying(GetClipFromClipEnum(clip));
	}

	/// <summary>
	/// Stops every source playing this clip, so several overlapping copies all stop.
	/// </summary>
	public void StopPlaying(AudioClip clip) {
		AudioSource[] source = new AudioSource[transform.GetComponents<AudioSource>().Length];
		
		source = transform.GetComponents<AudioSource>();
		foreach(AudioSource audSource in source) {
			if(audSource.clip == clip && audSource.isPlaying) {
				audSource.Stop();
			}
		}
	}

	/// <summary>
	/// Length in seconds of the resolved clip; an unassigned clip throws here, and for array sounds
	/// it measures a fresh random pick, not the one last played.
	/// </summary>
	public float GetClipTime(TruckSounds clip) {
		return GetClipFromClipEnum(clip).length;
	}
	
	public float GetClipTime(GusSounds clip) {
		return GetClipFromClipEnum(clip).length;
	}
	
	public float GetClipTime(NicoSounds clip) {
		return GetClipFromClipEnum(clip).length;
	}
	
	public float GetClipTime(TrashSounds clip) {
		return GetClipFromClipEnum(clip).length;
	}
	
	public float GetClipTime(CombatSounds clip) {
		return GetClipFromClipEnum(clip).length;
	}

	/// <summary>
	/// Waits, then plays the given clip like the immediate path of PlaySound, but without the
	/// duplicate-loop check at this point.
	/// </summary>
	private IEnumerator PlayDelayed(AudioClip clip, bool loopSound, float volume, bool fadeIn, float delay) {
		yield return new WaitForSeconds(delay);
		
		AudioSource openSource = new AudioSource();
		// Sources are fetched again after the wait because their playing state may have changed
		// meanwhile.
		openSource = GetOpenSource(transform.GetComponents<AudioSource>());
		if (openSource == null)
			yield break;
		
		openSource.clip = clip;

		if (openSource.clip) {
			openSource.loop = loopSound;

			//Fade In?
			if(fadeIn) {
				openSource.volume = 0;
				StartCoroutine(FadeIn(openSource, volume, fadeInTime));
			}
			else {
				openSource.volume = volume;
			}

			openSource.Play ();
		}
	}

	/// <summary>
	/// Maps each enum member to its inspector field; a field left empty returns null.
	/// </summary>
	public AudioClip GetClipFromClipEnum(TruckSounds clip) {
		switch(clip) {
			case TruckSounds.Extend:
				return clipTruckExtend;
			
			case TruckSounds.Horn:
				return clipTruckHorn;
			
			case TruckSounds.Idle:
				return clipTruckIdle;
			
			case TruckSounds.Move:
				return clipTruckMove;
			
			case TruckSounds.Obstacle:
				return clipTruckObstacle;
			
			case TruckSounds.Peel:
				return clipTruckPeel;
			
			case TruckSounds.Pickup:
				return clipTruckPickup;
		}
		
		// Reached only for a value outside the enum's declared members, such as an out-of-range
		// cast.
		Debug.Log ("SoundManager::GetClipFromClipEnum<TruckSounds>: No such clip type; select a TruckSounds clip");
		return null;
	}
	
	public AudioClip GetClipFromClipEnum(GusSounds clip) {
		switch(clip) {
			case GusSounds.AttackOne:
				return clipGusAttackOne;
			
			case GusSounds.AttackTwo:
				return clipGusAttackTwo;
			
			case GusSounds.AttackThree:
				return clipGusAttackThree;
			
			case GusSounds.Death:
				return clipGusDeath;
			
			case GusSounds.HitGoo:
				return clipGusHitGoo;
			
			case GusSounds.HitHard:
				return clipGusHitHard;
			
			case GusSounds.Victory:
				// Random.Range with int arguments excludes the upper bound, so every index from 0
				// to Length - 1 can be chosen.
				return clipGusVictory[Random.Range(0, clipGusVictory.Length)];
		}
		
		Debug.Log ("SoundManager::GetClipFromClipEnum<GusSounds>: No such clip type; select a GusSounds clip");
		return null;
	}
	
	public AudioClip GetClipFromClipEnum(NicoSounds clip) {
		switch(clip) {
			case NicoSounds.AttackOne:
				return clipNicoAttackOne;
			
			case NicoSounds.AttackTwo:
				return clipNicoAttackTwo;
			
			case NicoSounds.AttackThree:
				return clipNicoAttackThree;
			
			case NicoSounds.Death:
				return clipNicoDeath;
			
			case NicoSounds.HitGoo:
				return clipNicoHitGoo;
			
			case NicoSounds.HitHard:
				return clipNicoHitHard;

			case NicoSounds.Victory:
				return clipNicoVictory[Random.Range(0, clipNicoVictory.Length)];
		}
		
		Debug.Log ("SoundManager::GetClipFromClipEnum<NicoSounds>: No such clip type; select a NicoSounds clip");
		return null;
	}
	
	public AudioClip GetClipFromClipEnum(TrashSounds clip) {
		switch(clip) {
			case TrashSounds.Correct:
				return clipTrashCorrect;
			
			case TrashSounds.Wrong:
				return clipTrashWrong;
		}
		
		Debug.Log ("SoundManager::GetClipFromClipEnum<TrashSounds>: No such clip type; select a TrashSounds clip");
		return null;
	}
	
	public AudioClip GetClipFromClipEnum(CombatSounds clip) {
		switch(clip) {
			case CombatSounds.EnemyHit:
				return clipEnemyHit[Random.Range(0, clipEnemyHit.Length)];
			
			case CombatSounds.Explosion:
				return clipExplosion;
			
			case CombatSounds.Splat:
				return clipSplat[Random.Range(0, clipSplat.Length)];
			
			case CombatSounds.Squawk:
				return clipSquawk[Random.Range(0, clipSquawk.Length)];
			
			case CombatSounds.TrashHit:
				return clipTrashHit[Random.Range(0, clipTrashHit.Length)];
			
			case CombatSounds.Burp:
				return clipBurp[Random.Range(0, clipBurp.Length)];
		}
		
		Debug.Log ("SoundManager::GetClipFromClipEnum<CombatSounds>: No such clip type; select a CombatSounds clip");
		return null;
	}
	
	private GameObject GetEntity(CoreEntities entity) {
		return GetEntityFromEnum(entity);
	}

	/// <summary>
	/// FindWithTag gives null when no active object carries the tag; the log below is reached only
	/// for values outside the enum.
	/// </summary>
	private GameObject GetEntityFromEnum(CoreEntities entity) {
		switch(entity) {
			case CoreEntities.Gertrude:
				return GameObject.FindWithTag("Player");
				
			case CoreEntities.Gus:
				return GameObject.FindWithTag("Gus");
				
			case CoreEntities.Nico:
				return GameObject.FindWithTag("Nico");
				
			case CoreEntities.Skiff:
				return GameObject.FindWithTag("Skiff");
		}
		
		Debug.Log("SoundManager::GetEntityFromEnum: No valid entity currently alive.");
		return null;
	}

	/// <summary>
	/// Raises t by time⁻¹ × deltaTime per step; with time 1.0 and deltaTime 0.02, t grows by 0.02
	/// and the fade takes about 50 steps.
	/// </summary>
	private IEnumerator FadeIn(AudioSource source, float fadeToVolume, float time) {
		float i = 0f;
		float step = 1.0f/time;
		while(i < 1.0f) {
			i += step * Time.deltaTime;
			// Lerp clamps t to 1, so the last step lands exactly on fadeToVolume even when t
			// overshoots.
			source.volume = Mathf.Lerp(0.0f, fadeToVolume, i);
			yield return new WaitForSeconds(step * Time.deltaTime);
		}
	}

	public bool ClipIsPlaying(TruckSounds clip) {
		return ClipIsPlaying(GetClipFromClipEnum(clip));
	}
	
	public bool ClipIsPlaying(GusSounds clip) {
		return ClipIsPlaying(GetClipFromClipEnum(clip));
	}
	
	public bool ClipIsPlaying(NicoSounds clip) {
		return ClipIsPlaying(GetClipFromClipEnum(clip));
	}
	
	public bool ClipIsPlaying(TrashSounds clip) {
		return ClipIsPlaying(GetClipFromClipEnum(clip));
	}
	
	public bool ClipIsPlaying(CombatSounds clip) {
		return ClipIsPlaying(GetClipFromClipEnum(clip));
	}
	
	/// <summary>
	/// True if any source holds this clip and is playing; a paused or stopped source does not
	/// count.
	/// </summary>
	public bool ClipIsPlaying(AudioClip clip) {
		AudioSource[] source = new AudioSource[transform.GetComponents<AudioSource>().Length];
		
		source = transform.GetComponents<AudioSource>();
		foreach(AudioSource audSource in source) {
			if(audSource.clip == clip && audSource.isPlaying) {
				return true;
			}
		}

		return false;
	}
}
