/*
 * On each Next tap, plays the decide sound and advances the story, then loads Puzzle when the
 * story count equals twice the stage, otherwise Title.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StoryManager : MonoBehaviour
{
    public void NextButtonOnTap()
    {
        // サウンド
        SoundManager.PlayOneShotSE(SoundManager.SE.decide);
        ParameterHolder.AddStory();
        if (ParameterHolder.Story == ParameterHolder.Stage * 2)
            SceneManager.LoadScene("Puzzle");
        else
            SceneManager.LoadScene("Title");
    }
}
