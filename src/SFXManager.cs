/*
 * Holds the music and sound on/off flags and the volumes of two audio sources, and stores them as
 * JSON in Sfx.sav under the persistent data path. Awake registers the instance, keeps it across
 * scene loads, loads the saved state and then plays or pauses music to match it. OnDestroy writes
 * the state back. Static events tell listeners when music or sound is toggled and when data has
 * been loaded. Volumes live on the AudioSources themselves, so both sources must be assigned
 * before Awake runs.
 */
using System;
using System.IO;
using UnityEngine;


public class SFXManager : MonoBehaviour 
{
	public delegate void SfxEventHendler(SFXManager sfxManager);

	[Serializable]
	public class SFXSavedData
	{
		public bool MusicEnabled;
		public bool SoundEnabled;
		public float MusicVolume;
		public float SoundVolume;


		public SFXSavedData(bool musicEnabled, bool soundEnabled, float musicVolume, float soundVolume)
		{
			MusicEnabled = musicEnabled;
			SoundEnabled = soundEnabled;
			MusicVolume = musicVolume;
			SoundVolume = soundVolume;
		}

	}

	/// <summary>
	/// These events are static, so listeners can subscribe before any instance exists, and each one
	/// passes the manager that raised it.
	/// </summary>
	public static event SfxEventHendler MusicStateChanged;
	public static event SfxEventHendler SoundStateChanged;
	public static event SfxEventHendler LoadData;

	public static SFXManager Instance;
    
    public AudioSource MusicAudioSource;
    public AudioSource SoundsAudioSource;

    public bool SoundEnabled;
    public bool MusicEnabled;

    public bool IsResult;
	public bool IsSaveMe;
	public bool IsPause;
   
    
    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
	    // Loading has to come before the play/pause choice below, because it is what sets
	    // MusicEnabled. It also raises LoadData from inside Awake.
	    LoadSFXManagerData();
        
	    if (MusicEnabled)
	    {
		    MusicAudioSource.Play();
	    }
	    else
	    {
		    MusicAudioSource.Pause();
	    }

	    if (MusicStateChanged != null)
	    {
		    MusicStateChanged(this);
	    }
	    
    }


      public void SaveSFXManagerData()
	{
		
		string path = Application.persistentDataPath + "/Sfx.sav";
		SFXSavedData  sfxData = new SFXSavedData(MusicEnabled, SoundEnabled, GetMusicVolume(), GetSoundVolume());
		string json = JsonUtility.ToJson(sfxData);

		// Truncate empties the existing file so that shorter JSON leaves no old trailing text. It
		// needs the file to exist, so Create is used when the file is absent.
		if(File.Exists(path))
		{
			using(FileStream fileStream = new FileStream(path, FileMode.Truncate))
			using(StreamWriter writer = new StreamWriter(fileStream))
			{
				writer.Write(json);
			}
		}
		else
		{
			using(FileStream fileStream = new FileStream(path, FileMode.Create))
			using(StreamWriter writer = new StreamWriter(fileStream))
			{
				writer.Write(json);
			}
		}

	}

	public void LoadSFXManagerData()
	{
		string path = Application.persistentDataPath + "/Sfx.sav";
		if(File.Exists(path))
		{
			// Enabled flags and full volume are filled in first, so FromJsonOverwrite keeps them
			// for any field the file lacks or when parsing throws.
			SFXSavedData sfxData = new SFXSavedData(true, true, 1, 1);
			using (StreamReader reader = new StreamReader(path))
			{
				try
				{
					JsonUtility.FromJsonOverwrite(reader.ReadToEnd(), sfxData);
				}
				catch (ArgumentException)
				{
					// unreadable file: default settings are kept
				}
			}

			if (sfxData != null)
			{
				MusicEnabled =  sfxData.MusicEnabled;
				SoundEnabled = sfxData.SoundEnabled;
				SetMusicVolume(sfxData.MusicVolume);
				SetSoundVolume(sfxData.SoundVolume);
				
			}

		}
		else
		{
			// With no save file, as on a first run, both channels start on at full volume.
			MusicEnabled = true;
			SoundEnabled = true;
			
			SetMusicVolume(1);
			SetSoundVolume(1); 
		}

		// This is raised after either branch, so listeners see the final values.
		if (LoadData != null)
		{
			LoadData(this);
		}
	}

	public float GetMusicVolume()
{
		return MusicAudioSource.volume;
}
	
	public float GetSoundVolume()
	{
		return SoundsAudioSource.volume;
	}

    public void PlaySound(AudioClip clip,float volume = 1)
    {
        
        // When sound is off the clip is dropped, not queued; PlayOneShot lets several effects
        // overlap on one source.
        if (SoundEnabled)
           SoundsAudioSource.PlayOneShot(clip, volume);
		    
    }
  
    public void ChangeMusicState()
    {

        MusicEnabled = !MusicEnabled;
        if (MusicEnabled)
        {
            MusicAudioSource.Play();
        }
        else
        {
            MusicAudioSource.Pause();

        }
		if (MusicStateChanged != null)
		{
			MusicStateChanged(this);
		}
    }

    public void ChangeSoundState()
    {
        SoundEnabled = !SoundEnabled;
        // Pause affects only what is playing on the source, while PlaySound checks SoundEnabled on
        // its own.
        if (SoundEnabled)
        {
            SoundsAudioSource.Play();
        }
        else
        {
            SoundsAudioSource.Pause();

        }

		if (SoundStateChanged != null)
		{
			SoundStateChanged(this);
		}
    }   



    /// <summary>
    /// The volume is clamped to 0..1 and muted at exactly 0; for example, -0.5 becomes 0 and mutes,
    /// and 1.3 becomes 1 and unmutes.
    /// </summary>
    public void SetMusicVolume(float newVolume)
    {
        MusicAudioSource.volume = newVolume;
        MusicAudioSource.volume = Mathf.Clamp(MusicAudioSource.volume, 0, 1);
        if (MusicAudioSource.volume == 0)
        {
            MusicAudioSource.mute = true;
        }
        else
        {
            MusicAudioSource.mute = false;
        }
    }

    public void SetSoundVolume(float newVolume)
    {
        SoundsAudioSource.volume = newVolume;
        SoundsAudioSource.volume = Mathf.Clamp(SoundsAudioSource.volume, 0, 1);
        if (SoundsAudioSource.volume == 0)
        {
            SoundsAudioSource.mute = true;
        }
        else
        {
            SoundsAudioSource.mute = false;
        }
    }


	/// <summary>
	/// The state is written whenever this object is destroyed, including at application quit, since
	/// it survives scene loads.
	/// </summary>
	public void OnDestroy()
	{
		SaveSFXManagerData();
	}
    
    
}
