/*
 * Steps through tutorial slides with Next and Back buttons and leaves the scene on Go. Each page
 * change swaps the active slide, shows the matching sample stage and removes leftover bullets. Go
 * starts a fade coroutine that loads the next scene after two seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HowToPlayManager : MonoBehaviour
{
    public GameObject[] Slides;
    public GameObject[] SampleStage;
    public GameObject FadeOut;
    private int page = 0;
    private int coroutineCnt = 0;

    // Start is called before the first frame update
    void Start()
    {
        SoundManager.PauseBGM();//サウンド
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void NextButtonOnTap()
    {
        // Next stops at the last slide, so page stays a valid index into Slides.
        if (page < Slides.Length - 1)
        {
            // サウンド
            SoundManager.PlayOneShotSE(SoundManager.SE.decide);
            Slides[page].SetActive(false);
            page++;
            Slides[page].SetActive(true);
            SetSampleStage();
            DestroyBullets();
        }
        return;
    }

    public void BackButtonOnTap()
    {
        if (page > 0)
        {
            // サウンド
            SoundManager.PlayOneShotSE(SoundManager.SE.cancel);
            Slides[page].SetActive(false);
            page--;
            Slides[page].SetActive(true);
            SetSampleStage();
            DestroyBullets();
        }
        return;
    }

    /// <summary>
    /// Slides 0 to 2 have no sample stage; from page 3 on, page n shows SampleStage[n - 3], so page
    /// 4 shows SampleStage[1].
    /// </summary>
    private void SetSampleStage()
    {
        foreach (GameObject obj in SampleStage)
        {
            obj.SetActive(false);
        }
        if (page >= 3)
            SampleStage[page - 3].SetActive(true);
    }

    public void GoButtonOnTap()
    {
        if (coroutineCnt > 0)
            return;

        //サウンド
        SoundManager.PlayOneShotSE(SoundManager.SE.decide);

        StartCoroutine(FadeOutScene());
    }

    private System.Collections.IEnumerator FadeOutScene()
    {
        // Never decremented, so once the fade starts every later Go tap returns early until the
        // scene changes.
        coroutineCnt++;

        FadeOut.SetActive(true);
        const float wait = 2.0f;
        FadeOut.GetComponent<Animator>().Play("FadeOut");
        yield return new WaitForSeconds(wait);
        // A Story of -1 sends the player on to the Story scene with BallEyeLeft set; any other
        // value returns to Title.
        if (ParameterHolder.Story == -1)
        {
            ParameterHolder.BallEyeLeft = true;
            SceneManager.LoadScene("Story");
        }
        else
            SceneManager.LoadScene("Title");
    }

    private void DestroyBullets()
    {
        // Bullets fired by the previous sample would otherwise keep flying over the new page.
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("Bullet");
        foreach (GameObject obj in bullets)
        {
            Destroy(obj);
        }
    }
}
