/*
 * A persistent audio hub: the first instance becomes instan and survives scene loads, while later
 * copies destroy their object. Two PlayerPrefs flags, "SoundNormal" for effects and "SoundTrack"
 * for music, are applied in Start and flipped by the Control methods, which return the new state.
 * Each of the four looping sources remembers the id of the caller that last started it, so only
 * that caller's Stop call halts it. One-shot effects rotate through arrSourceSinger. Music picks a
 * random clip on a repeating timer whenever the music source is idle.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource sourceLoopLaze,
                        sourceLoopSlow,
                        sourceLoopBurnFire,
                        sourceLoopLight,
                        musicSource;
    [SerializeField]
    private AudioSource[] arrSourceSinger;
	[SerializeField]
	private AudioClip[] clipMusic;
    public AudioClip clipUpLevel,
                     clipUpComplete,
                     clipHellFire,
                     clipButtonTargetNearest,
                     clipButtonTargetStrongest,
                     clipButtonTargetWeakest,
                     clipButtonSell;

    [SerializeField]
    private TextMesh textButtonSoundNormal,textButtonSoundTrack;
    public  static SoundManager instan;
    /// <summary>
    /// The next arrSourceSinger slot to use for a one-shot sound.
    /// </summary>
    private int countSound;     
	/// <summary>
	/// Start reads this once as the repeat interval for choosing music.
	/// </summary>
	float timeRandomSoundTrack = 23; 

    /// <summary>
    /// Each field holds the id passed to the latest Play call for its source.
    /// </summary>
    private int lazeOldIndex = -10;
    private int slowOldIndex = -10;
    private int burnFireOldIndex = -10;
    private int lightOldIndex = -10;
    void Start()
    {
        if (instan == null)
        {
            instan = this;
        }
        else if (instan != this)
        {
            Destroy(gameObject);
        }
        // Loop volumes are raised only when effects are on.
        if (StartScenePlaySoundNormal())
        {
            textButtonSoundNormal.text = "Sound On";
            PlayAllSoundLoop();
        }
        else
        {
            textButtonSoundNormal.text = "Sound Off";          
        }

        if(StartScenePlaySoundTrack())
        {
            textButtonSoundTrack.text = "Music On";
        }
        else{
            textButtonSoundTrack.text = "Music Off";
        }
		// The first music check runs immediately, then repeats every interval.
		InvokeRepeating ("RandomSoundTrack", 0, timeRandomSoundTrack); 
        DontDestroyOnLoad(gameObject);
    }
    bool StartScenePlaySoundNormal()
    {
        if(PlayerPrefs.GetInt("SoundNormal",1)==1)
        {
            OnAllSoundNormal();
            return true;
        }
        else{
            OffAllSoundNormal();
            return false;
        }
    }
    bool StartScenePlaySoundTrack()
    {
        if(PlayerPrefs.GetInt("SoundTrack",1)==1)
        {
            OnSoundTrack();
            return true;
        }
        else{
            OffSoundTrack();
            return false;
        }
    }
    /// <summary>
    /// Flips the effects flag and returns the new state, where true means sound is now on.
    /// </summary>
    public bool ControlSoundNormal()
    {
        if(PlayerPrefs.GetInt("SoundNormal",1)==1)
        {
            OffAllSoundNormal();
            return false;
        }
        else{
            OnAllSoundNormal();
            return true;
        }
    }
    public bool ControlSoundTrack()
    {
        if(PlayerPrefs.GetInt("SoundTrack",1)==1)
        {
            OffSoundTrack();
            return false;
        }
        else{
            OnSoundTrack();
            return true;
        }
    }
    /// <summary>
    /// Clips are cleared as well as the sources disabled, so enabling again does not resume an old
    /// loop. One-shot sources are only disabled.
    /// </summary>
    void OffAllSoundNormal()
    {
        PlayerPrefs.SetInt("SoundNormal",0);
        sourceLoopBurnFire.enabled=false;
        sourceLoopBurnFire.clip = null;
        sourceLoopLaze.enabled=false;
        sourceLoopLaze.clip = null;
        sourceLoopSlow.enabled=false;
        sourceLoopSlow.clip = null;
        sourceLoopLight.enabled=false;
        sourceLoopLight.clip = null;

        foreach(AudioSource s in arrSourceSinger)
        {
            s.enabled=false;
        }
    }
     void OnAllSoundNormal()
    {
        PlayerPrefs.SetInt("SoundNormal",1);
        sourceLoopBurnFire.enabled=true;        
        sourceLoopLaze.enabled=true;       
        sourceLoopSlow.enabled=true;       
        sourceLoopLight.enabled=true;

        foreach(AudioSource s in arrSourceSinger)
        {
            s.enabled=true;
        }
    }

    bool CheckOffSoundNormal()
    {
        if(PlayerPrefs.GetInt("SoundNormal",1)==0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Music is muted by volume rather than stopped, so the track keeps playing and RandomizeMusic
    /// still sees it as busy.
    /// </summary>
    void OnSoundTrack()
    {
        PlayerPrefs.SetInt("SoundTrack",1);
        musicSource.volume=1;
    }
    void OffSoundTrack()
    {
        PlayerPrefs.SetInt("SoundTrack",0);
        musicSource.volume=0;
    }
	void RandomSoundTrack()
	{
		RandomizeMusic (clipMusic); 
	}
    /// <summary>
    /// Mutes by volume but keeps the clips assigned.
    /// </summary>
    public void StopAllSoundLoop()
    {
        sourceLoopBurnFire.volume = 0;
        sourceLoopLaze.volume = 0;
        sourceLoopSlow.volume = 0;
        sourceLoopLight.volume = 0;
    }
    public void PlayAllSoundLoop()
    {
        sourceLoopBurnFire.volume = 1;
        sourceLoopLaze.volume = 1;
        sourceLoopSlow.volume = 1;
        sourceLoopLight.volume = 1;
    }
    /// <summary>
    /// A new caller takes over the source. For example, if id 3 plays and then id 5 plays, Stop
    /// with id 3 is ignored and Stop with id 5 halts it.
    /// </summary>
    public void PlayLazeLoop(AudioClip clip, int id)
    {
        if(CheckOffSoundNormal()) return;
        lazeOldIndex = id;
        sourceLoopLaze.clip = clip;
        sourceLoopLaze.Play();
    }
    /// <summary>
    /// Both checks return early, so this does nothing while effects are off or when another id owns
    /// the loop.
    /// </summary>
    public void StopLazeLoop(AudioClip clip, int id)
    {
        if (CheckOffSoundNormal()) return;
        if (lazeOldIndex != id) return;
	    sourceLoopLaze.Stop();
        sourceLoopLaze.clip = null;
    }
    public void PlaySlowLoop(AudioClip clip, int id)
    {
        if (CheckOffSoundNormal()) return;
        slowOldIndex = id;
        sourceLoopSlow.clip = clip;
        sourceLoopSlow.Play();
    }
    public void StopSlowLoop(AudioClip clip, int id)
    {
        if (CheckOffSoundNormal()) return;
        if (slowOldIndex != id) return;
        sourceLoopSlow.Stop();
        sourceLoopSlow.clip = null;
    }
    public void PlayBurnFireLoop(AudioClip clip, int id)
    {
        if (CheckOffSoundNormal()) return;
        burnFireOldIndex = id;
        sourceLoopBurnFire.clip = clip;
        sourceLoopBurnFire.Play();
    }
    public void StopBurnFireLoop(AudioClip clip, int id)
    {
        if (CheckOffSoundNormal()) return;
        if (id != burnFireOldIndex) return;
        sourceLoopBurnFire.Stop();
        sourceLoopBurnFire.clip = null;
    }

    public void PlayLightLoop(AudioClip clip, int id)
    {
        if (CheckOffSoundNormal()) return;
        lightOldIndex = id;
        sourceLoopLight.clip = clip;
        sourceLoopLight.Play();
    }
    public void StopLightLoop(AudioClip clip, int id)
    {
        if (CheckOffSoundNormal()) return;
        if (id != lightOldIndex) return;
        sourceLoopLight.Stop();
        sourceLoopLight.clip = null;
    }
    /// <summary>
    /// Round-robin: with four sources, the fifth call reuses slot 0 and cuts off whatever it was
    /// playing. At least one source is required.
    /// </summary>
    public void PlaySingle(AudioClip clip)
    {
        if (CheckOffSoundNormal()) return;
        if (countSound>= arrSourceSinger.Length)
        {
            countSound = 0;
        }
            arrSourceSinger[countSound].clip=clip;
            arrSourceSinger[countSound].Play();
            countSound++;
    }
    public void RandomizeMusic(AudioClip[] clip)
    {
        // A clip index is drawn on every call, but it is used only when nothing is playing. The
        // array must not be empty at that point.
        int x = Random.Range(0, clip.Length);
        if (!musicSource.isPlaying)
        {
            musicSource.clip = clip[x];
			// Stores the clip length plus 24 to 28 seconds; for a 120 s clip that gives 144 to
			// 148.
			timeRandomSoundTrack = Random.Range (clip [x].length+24, clip [x].length + 28); 
            musicSource.Play();
        }
    }
}
