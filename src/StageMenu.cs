/*
 * Shows or hides a cleared mark for each of the current stage's nine fields, following
 * ParameterHolder.Cleared.
 */
using UnityEngine;

public class StageMenu : MonoBehaviour
{
    public GameObject[] ClearedImages;

    public void SetClearedImage()
    {
        for (int i = 0; i < 9; i++)
            ClearedImages[i].SetActive(ParameterHolder.Cleared[ParameterHolder.Stage, i]);
    }
}
