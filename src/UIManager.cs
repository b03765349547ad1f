/*
 * Drives the in-level interface: a blinking stage title at start, eased horizontal slides of the
 * camera and of UI panels, and tap handlers that play sounds, change the level parameters and load
 * other scenes. Every sliding or delayed coroutine raises coroutineCnt when it starts, and each
 * tap handler returns early while that count is above zero, so taps are ignored during animations.
 * SlideUI and SlideCamera are usually started together so that a panel and the camera move over
 * the same 60 frames. CurrentPad records the panel on screen, and each slide hides it once the new
 * panel has arrived.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public GameObject StageText;
    public GameObject LifeText;
    public Animator LifeDecrimentAnime;
    public Animator LifePlusAnime;
    public GameObject Buttons;
    public GameObject PauseMenu;
    public GameObject ClearMenu;
    public GameObject LifeEmpty;
    public GameObject StageClear;
    public GameObject FadeOut;
    /// <summary>
    /// Number of running animation or scene-change coroutines; tap handlers act only when it is
    /// zero.
    /// </summary>
    public int coroutineCnt;

    private GameObject CurrentPad;
    public GameObject Camera;

    public enum UIPad
    {
        Buttons = 0,
        PauseMenu = 1,
        ClearMenu = 2,
        LifeEmpty = 3,
        StageClear = 4
    }
    // Use this for initialization
    void Awake()
    {
        // The first slide moves this panel out as Buttons comes in, then deactivates it.
        CurrentPad = PauseMenu;
        coroutineCnt = 0;
    }

    IEnumerator Start()
    {
        Text txt = StageText.GetComponent<Text>();
        // Stage and Field are zero-based, so Stage 0 and Field 2 display as "STAGE 1-3".
        txt.text = "STAGE " + (ParameterHolder.Stage + 1) + "-" + (ParameterHolder.Field + 1);
        // Twenty blinks of 0.05 s make about one second of flashing.
        for (int i = 0; i < 20; i++)
        {
            txt.enabled = false;
            yield return new WaitForSeconds(0.025f);
            txt.enabled = true;
            yield return new WaitForSeconds(0.025f);
            // About halfway through the blinking, the opening camera and button slides start, so
            // they overlap the rest of the flashing.
            if (i == 10)
            {
                StartCoroutine(SlideCamera(0));
                StartCoroutine(SlideUI(UIPad.Buttons, true));
            }
        }
        // Moves the title to y = 500 once the blinking has finished.
        StageText.transform.localPosition = new Vector3(0, 500, 0);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator SlideCamera(int line)
    {
        coroutineCnt++;
        // Positions 0, 1 and 2 give starting x values of -18, 0 and 18.
        Camera.transform.position = new Vector3(-18 + 18 * line, 0, -10);
        for (int i = 0; i < 60; i++)
        {
            yield return new WaitForEndOfFrame();
            if (line == 0)
            {
                Camera.transform.position = new Vector3(-9 - 9 * Mathf.Cos(Mathf.PI / 60 * i), 0, -10);
            }
            else if (line == 1)
            {
                Camera.transform.position = new Vector3(9 - 9 * Mathf.Cos(Mathf.PI / 60 * i), 0, -10);
            }
            else
            {
                Camera.transform.position = new Vector3(9 + 9 * Mathf.Cos(Mathf.PI / 60 * i), 0, -10);
            }
        }
        coroutineCnt--;
    }

    public IEnumerator SlideUI(UIPad pad, bool left)
    {
        coroutineCnt++;
        GameObject inpad = UIPadToObject(pad);
        // The new panel starts 1000 units to the right when left is true, or 1000 units to the
        // left otherwise.
        inpad.transform.localPosition = left ? new Vector3(1000, 0, 0) : new Vector3(-1000, 0, 0);
        inpad.gameObject.SetActive(true);
        for (int i = 0; i < 60; i++)
        {
            yield return new WaitForEndOfFrame();
            // The new panel eases toward x = 0 while the current one eases 1000 units out the
            // other way. Both are given z = -10.
            inpad.transform.localPosition = left ? new Vector3(500 + 500 * Mathf.Cos(Mathf.PI / 60 * i), 0, -10) : new Vector3(-500 - 500 * Mathf.Cos(Mathf.PI / 60 * i), 0, -10);
            CurrentPad.transform.localPosition = left ? new Vector3(-500 + 500 * Mathf.Cos(Mathf.PI / 60 * i), 0, -10) : new Vector3(500 - 500 * Mathf.Cos(Mathf.PI / 60 * i), 0, -10);
        }
        // The outgoing panel is hidden only after the loop ends, so it stays visible while it
        // slides out.
        CurrentPad.SetActive(false);
        CurrentPad = inpad;
        inpad.SetActive(true);
        coroutineCnt--;
    }

    GameObject UIPadToObject(UIPad pad)
    {
        switch (pad)
        {
            case UIPad.Buttons:
                return Buttons;
            case UIPad.PauseMenu:
                return PauseMenu;
            case UIPad.ClearMenu:
                return ClearMenu;
            case UIPad.LifeEmpty:
                return LifeEmpty;
            case UIPad.StageClear:
                return StageClear;
        }
        // An enum value with no case returns null.
        return null;
    }

    public void MenuButtonOnTap()
    {
        if (coroutineCnt > 0) return;
        SoundManager.PlayOneShotSE(SoundManager.SE.pauseopen);
        StartCoroutine(SlideUI(UIPad.PauseMenu, true));
        StartCoroutine(SlideCamera(1));
    }

    public void NextStageOnTap()
    {
        if (coroutineCnt > 0) return;
        SoundManager.PlayOneShotSE(SoundManager.SE.click);
        ParameterHolder.Field++;
        // The scene change waits in BeforeNextStage so this animation and the hurt sound can play
        // first.
        LifeDecrimentAnime.Play("LifeDecriment");
        StartCoroutine(BeforeNextStage());
    }

    private IEnumerator BeforeNextStage()
    {
        // The count is never lowered here, so taps stay blocked until the Puzzle scene loads.
        coroutineCnt++;
        yield return new WaitForSeconds(0.3f);
        SoundManager.PlayOneShotSE(SoundManager.SE.lifehurt);
        yield return new WaitForSeconds(1.2f);
        SceneManager.LoadScene("Puzzle");
    }

    public void BackToMenuOnTap()
    {
        if (coroutineCnt > 0) return;
        SoundManager.PlaySE(SoundManager.SE.cancel);
        SceneManager.LoadScene("Title");
    }

    public void ContinueOnTap()
    {
        if (coroutineCnt > 0) return;
        SoundManager.PlayOneShotSE(SoundManager.SE.pauseclose);
        StartCoroutine(SlideUI(UIPad.Buttons, false));
        StartCoroutine(SlideCamera(2));
    }

    public void ResetOnTap()
    {
        if (coroutineCnt > 0) return;
        SoundManager.PlaySE(SoundManager.SE.cancel);
        SceneManager.LoadScene("Puzzle");
    }

    public void OKButtonOnTap()
    {
        if (coroutineCnt > 0) return;
        SoundManager.PlaySE(SoundManager.SE.decide);
        StartCoroutine(StageClearFadeOut());
    }

    IEnumerator StageClearFadeOut()
    {
        // As in BeforeNextStage, the count stays raised until the Story scene loads.
        coroutineCnt++;
        SoundManager.FadeOutBGM();
        FadeOut.SetActive(true);
        FadeOut.GetComponent<Animator>().Play("FadeOut");
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("Story");
    }

    public void EditStageClearUI()
    {
        StageClear.transform.Find("All").GetComponent<Text>().text =
        "ALL MACHINES\nIN STAGE " + (ParameterHolder.Stage + 1) + "\n BROKEN!\n\nSTAGE " + (ParameterHolder.Stage + 1) + " CLEARED!";
        StageClear.transform.Find("And").GetComponent<Text>().text =
        ParameterHolder.MaxStage < ParameterHolder.NumStage ? "AND...\nSTAGE " + (ParameterHolder.MaxStage + 1) + " UNLOCKED!"
            : "ALL STAGE CLEARED!\nPLEASE DOWNLOAD\nSMART PHONE VERSION\nFOR MORE STAGES!!";
        StageClear.transform.Find("Edit").GetComponent<Text>().enabled = false;
        Debug.Log(ParameterHolder.Stage);
        Debug.Log(ParameterHolder.NumStage);
        StageText.GetComponent<Text>().enabled = false;
    }

    public void Field8Clear()
    {
        // Hides the next-stage button so that the clear menu offers only the remaining choices.
        ClearMenu.transform.Find("NextStageButton").gameObject.SetActive(false);
    }
}
