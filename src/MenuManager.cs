/*
 * Drives the title menu: a camera that eases between three horizontal positions, and UI pads that
 * slide across the screen as the player moves between the title, stage select and life-empty
 * screens. Button handlers update the static ParameterHolder state, then start SlideCamera and
 * SlideUI coroutines; SlideOut fades the music and loads the next scene after two seconds.
 * coroutineCnt counts running slide coroutines, and every handler except HowToPlayOnTap returns
 * early while it is above zero, so taps during an animation are ignored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public enum UIPad
    {
        Vacant,
        Title,
        Stage,
        LifeEmpty
    }
    public GameObject Title;
    public GameObject StageA;
    public GameObject StageB;
    public GameObject Camera;
    public GameObject LifeEmpty;
    public GameObject Vacant;
    public GameObject LifeText;
    public GameObject LifeDeclimentAnimation;
    public GameObject LifePlusAnimation;
    public GameObject LifePlusAnimationAfterReview;

    /// <summary>
    /// The pad now on screen; SlideUI moves it out and replaces it only when its animation ends.
    /// </summary>
    private GameObject CurrentPad;
    private int coroutineCnt = 0;

    // Start is called before the first frame update
    void Start()
    {
        coroutineCnt = 0;
        CurrentPad = Vacant;
        Title.transform.Find("EditButton").gameObject.SetActive(false);
        StartCoroutine(SlideCamera(0));
        StartCoroutine(SlideUI(UIPad.Title, false));
        SoundManager.PlayBGM(SoundManager.BGM.level2);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public System.Collections.IEnumerator SlideCamera(int line)
    {
        coroutineCnt++;
        const float wait = 30;

        Camera.transform.position = new Vector3(-18 + 18 * line, 0f, -10f);
        for (int i = 0; i < wait * 2; i++)
        {
            yield return new WaitForEndOfFrame();
            if (line == 0)
                Camera.transform.position = new Vector3(-9 - 9 * Mathf.Cos(3.0f * i * (Mathf.PI / 180.0f)), 0f, -10f);
            else if (line == 1)
                Camera.transform.position = new Vector3(9 - 9 * Mathf.Cos(3.0f * i * (Mathf.PI / 180.0f)), 0f, -10f);
            else
                Camera.transform.position = new Vector3(9 + 9 * Mathf.Cos(3.0f * i * (Mathf.PI / 180.0f)), 0f, -10f);
        }

        coroutineCnt--;
    }

    public System.Collections.IEnumerator SlideUI(UIPad pad, bool left)
    {
        coroutineCnt++;
        const float wait = 30;

        GameObject inpad = UIPadToObject(pad);
        // left true brings the new pad in from x 1000 and pushes the current pad toward -1000;
        // false is the mirror image.
        inpad.transform.localPosition = left ? new Vector3(1000f, 0f, 0f) : new Vector3(-1000f, 0f, 0f);
        inpad.gameObject.SetActive(true);
        if (pad == UIPad.Stage)
            inpad.GetComponent<StageMenu>().SetClearedImage();

        for (int i = 0; i < wait * 2; i++)
        {
            yield return new WaitForEndOfFrame();
            inpad.transform.localPosition = left ? new Vector3(500f + 500f * Mathf.Cos(3.0f * i * (Mathf.PI / 180.0f)), 0f, -10f) : new Vector3(-500f - 500f * Mathf.Cos(3.0f * i * (Mathf.PI / 180.0f)), 0f, -10f);
            CurrentPad.transform.localPosition = left ? new Vector3(-500f + 500f * Mathf.Cos(3.0f * i * (Mathf.PI / 180.0f)), 0f, -10f) : new Vector3(500f - 500f * Mathf.Cos(3.0f * i * (Mathf.PI / 180.0f)), 0f, -10f);
        }

        // CurrentPad changes only here, so UIPadToObject(UIPad.Stage) returns the same object
        // before and during the slide.
        CurrentPad.SetActive(false);
        CurrentPad = inpad;
        inpad.SetActive(true);
        coroutineCnt--;
    }

    private GameObject UIPadToObject(UIPad pad)
    {
        switch (pad)
        {
            case UIPad.Title:
                return Title;
            case UIPad.Stage:
                // Stage pages alternate between StageA and StageB so that sliding from one stage
                // to the next has two distinct pads on screen.
                if (CurrentPad == StageA)
                    return StageB;
                else
                    return StageA;
            case UIPad.LifeEmpty:
                return LifeEmpty;
            default:
                return Vacant;
        }
    }

    //--- 以下、ボタン押し判定 ---//
    public void OriginalButtonOnTap()
    {

        if (coroutineCnt > 0)
        {
            return;
        }

        // サウンド
        SoundManager.PlayOneShotSE(SoundManager.SE.decide);

        ParameterHolder.mode = ParameterHolder.Mode.Original;
        // MaxStage can reach NumStage once every stage is cleared, so it is capped at the last
        // index; with MaxStage 3 and NumStage 3, Stage becomes 2.
        ParameterHolder.Stage = System.Math.Min(ParameterHolder.MaxStage, ParameterHolder.NumStage - 1);
        StartCoroutine(SlideCamera(1));
        if (ParameterHolder.Story == -1)
            StartCoroutine(SlideOut());
        else
        {
            // Sets the text on the pad SlideUI is about to bring in, which works because
            // UIPadToObject keeps returning that pad until the slide ends.
            UIPadToObject(UIPad.Stage).transform.Find("StageText").GetComponent<Text>().text = "STAGE" + (ParameterHolder.Stage + 1).ToString();
            StartCoroutine(SlideUI(UIPad.Stage, true));
        }
    }

    public void EditButtonOnTap()
    {
        if (coroutineCnt > 0)
        {
            return;
        }
        ParameterHolder.mode = ParameterHolder.Mode.Edit;
        ParameterHolder.Stage = 0;
        StartCoroutine(SlideCamera(1));
        UIPadToObject(UIPad.Stage).transform.Find("StageText").GetComponent<Text>().text = "STAGE" + (ParameterHolder.Stage + 1).ToString();
        StartCoroutine(SlideUI(UIPad.Stage, true));
    }

    public void StageButtonOnTap(int field)
    {
        if (coroutineCnt > 0)
        {
            return;
        }

        // サウンド
        SoundManager.PlayOneShotSE(SoundManager.SE.decide);
        SoundManager.PlayOneShotSE(SoundManager.SE.lifehurt);

        LifeDeclimentAnimation.GetComponent<Animator>().Play("LifeDecriment");
        // Index of the chosen field within the current stage, later used by ParameterHolder.Clear.
        ParameterHolder.Field = field;
        StartCoroutine(SlideOut());
    }

    private System.Collections.IEnumerator SlideOut()
    {
        coroutineCnt++;
        const float wait = 2.0f;
        SoundManager.FadeOutBGM();
        StartCoroutine(SlideUI(UIPad.Vacant, true));

        yield return new WaitForSeconds(wait);

        // With Stage 1 and Story 1, 2 > 1 loads Story; once Story reaches 2 the same stage loads
        // Puzzle.
        if (ParameterHolder.Story == -1)
            SceneManager.LoadScene("HowToPlay");
        else if (ParameterHolder.Stage * 2 > ParameterHolder.Story)
            SceneManager.LoadScene("Story");
        else
            SceneManager.LoadScene("Puzzle");
        coroutineCnt--;
    }

    public void LeftButtonOnTap()
    {
        if (coroutineCnt > 0)
        {
            return;
        }

        // At stage 0, Left leaves stage select and returns to the title instead.
        if (ParameterHolder.Stage > 0)
        {
            //サウンド
            SoundManager.PlayOneShotSE(SoundManager.SE.click);

            ParameterHolder.Stage--;
            UIPadToObject(UIPad.Stage).transform.Find("StageText").GetComponent<Text>().text = "STAGE" + (ParameterHolder.Stage + 1).ToString();
            StartCoroutine(SlideUI(UIPad.Stage, false));
        }
        else
        {
            // サウンド
            SoundManager.PlayOneShotSE(SoundManager.SE.cancel);
            StartCoroutine(SlideUI(UIPad.Title, false));
            StartCoroutine(SlideCamera(2));
        }
    }

    public void RightButtonOnTap()
    {
        if (coroutineCnt > 0)
        {
            return;
        }

        // Right moves forward only in Original mode, up to the highest unlocked stage and the last
        // stage; at the limit the tap does nothing and plays no sound.
        if (ParameterHolder.Stage < ParameterHolder.MaxStage && ParameterHolder.Stage < ParameterHolder.NumStage - 1 && ParameterHolder.mode == ParameterHolder.Mode.Original)
        {
            //サウンド
            SoundManager.PlayOneShotSE(SoundManager.SE.click);

            ParameterHolder.Stage++;
            UIPadToObject(UIPad.Stage).transform.Find("StageText").GetComponent<Text>().text = "STAGE" + (ParameterHolder.Stage + 1).ToString();
            StartCoroutine(SlideUI(UIPad.Stage, true));
        }
    }

    public void ReturnButtonOnTap()
    {
        if (coroutineCnt > 0)
        {
            return;
        }

        // サウンド
        SoundManager.PlayOneShotSE(SoundManager.SE.cancel);
        StartCoroutine(SlideUI(UIPad.Title, false));
        StartCoroutine(SlideCamera(2));
    }

    public void HowToPlayOnTap()
    {
        SceneManager.LoadScene("HowToPlay");
    }
}
