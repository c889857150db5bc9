/*
 * Plays short sounds through a pool of sources created in Start. Sources are used in turn, so
 * overlapping sounds do not cut each other off until the pool wraps. Volume is stored in
 * PlayerPrefs.
 */
using UnityEngine;

public class SfxController : Singleton<SfxController>
{
    /// <summary>
    /// Pool size set in the inspector. Play needs it to be at least 1.
    /// </summary>
    [SerializeField]
    private int MAXNUMBEROFSOUNDS;

    AudioSource[] SfxSources;
    /// <summary>
    /// Index of the most recently used source.
    /// </summary>
    private int currentSource;
    private float volumen { get; set; }

    void Start()
    {
        currentSource = 0;
        SfxSources = new AudioSource[MAXNUMBEROFSOUNDS];

        for (int i = 0; i < MAXNUMBEROFSOUNDS; i++)
        {
            GameObject go = new GameObject();
            go.name = "AudioSource";
            go.transform.parent = gameObject.transform;
            SfxSources[i] = go.AddComponent<AudioSource>();
            SfxSources[i].playOnAwake = false;
            SfxSources[i].loop = false;
            SfxSources[i].spatialBlend = 0;
        }

        // Falls back to full volume when no setting has been saved.
        volumen = PlayerPrefs.GetFloat("SfxVolumen", 1f);
    }

    public static void SetVolumen(float vol)
    {
        Instance.volumen = vol;
        // Saved right away so the setting persists between sessions.
        PlayerPrefs.SetFloat("SfxVolumen", Instance.volumen);
        PlayerPrefs.Save();
    }

    public static float GetVolumen()
    {
        return Instance.volumen;
    }

    public static int Play(AudioClip audioClip, float pitch = 1f, Vector3 position = default)
    {
        // The index advances before use, so the first sound plays on source 1. With 4 sources,
        // index 3 wraps to 0.
        Instance.currentSource = Instance.currentSource + 1 >= Instance.MAXNUMBEROFSOUNDS ? 0 : Instance.currentSource + 1;
        Instance.SfxSources[Instance.currentSource].volume = Instance.volumen;
        Instance.SfxSources[Instance.currentSource].pitch = pitch;
        Instance.SfxSources[Instance.currentSource].transform.position = position;
        Instance.SfxSources[Instance.currentSource].clip = audioClip;
        Instance.SfxSources[Instance.currentSource].Play();
        // The returned index can be passed to Stop to stop this sound.
        return Instance.currentSource;
    }

    public void Play(AudioClip audioClip)
    {
        Play(audioClip, 1f, Vector3.zero);
    }

    public static void Stop(int index)
    {
        // Indices outside the pool are ignored.
        if (index >= 0 && index < Instance.MAXNUMBEROFSOUNDS)
            Instance.SfxSources[index].Stop();
    }

    public static void StopAll()
    {
        for (int i = 0; i < Instance.MAXNUMBEROFSOUNDS; i++)
            Instance.SfxSources[i].Stop();
    }
}
