/*
 * One kept sound player, reached through static methods. Clips are found by using the enum value
 * as an index into the arrays filled in from outside.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public enum BGM
    {
        level2
    }
    public enum SE
    {
        decide,
        cancel,
        click,
        lifehurt,
        pauseopen,
        pauseclose
    }
    public AudioSource BGMSource;
    public AudioSource SESource;
    public AudioClip[] BGMClips;
    public AudioClip[] SEClips;

    private static SoundManager instance;

    void Awake()
    {
        // A later copy destroys its own object, so instance stays the first one.
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public static void PlayBGM(BGM bgm)
    {
        instance.BGMSource.volume = 1.0f;
        instance.BGMSource.clip = instance.BGMClips[(int)bgm];
        instance.BGMSource.Play();
    }

    public static void PauseBGM()
    {
        instance.BGMSource.Pause();
    }

    public static void FadeOutBGM()
    {
        instance.StartCoroutine(instance.FadeOut());
    }

    private IEnumerator FadeOut()
    {
        // Lowers the volume from 0.9 to 0 in steps every 0.1 seconds, about one second in all,
        // then stops the track. PlayBGM sets the volume back to 1.
        for (int i = 9; i >= 0; i--)
        {
            yield return new WaitForSeconds(0.1f);
            BGMSource.volume = 0.1f * i;
        }
        BGMSource.Stop();
    }

    public static void PlayOneShotSE(SE se)
    {
        instance.SESource.PlayOneShot(instance.SEClips[(int)se]);
    }

    /// <summary>
    /// Unlike PlayOneShotSE, which layers over whatever is playing, this replaces the source's clip
    /// and restarts it, cutting off the previous sound.
    /// </summary>
    public static void PlaySE(SE se)
    {
        instance.SESource.clip = instance.SEClips[(int)se];
        instance.SESource.Play();
    }
}
