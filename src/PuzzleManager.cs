/*
 * Lays out the current stage and field as a grid of prefab clones. On clear it explodes every
 * target once, records the result through ParameterHolder.Clear, and after a second slides in the
 * matching menu and moves the camera.
 */
using System.Collections;
using UnityEngine;

public class PuzzleManager : MonoBehaviour
{
    public GameObject[] Prefabs;
    public GameObject ExplosionA;
    public UIManager UI;
    private bool cleared = false;

    void Start()
    {
        ParameterHolder.BallEyeLeft = ParameterHolder.BallEyeLeftData[ParameterHolder.Stage, ParameterHolder.Field];
        int[,] stage = ParameterHolder.stages[ParameterHolder.Stage, ParameterHolder.Field];
        int height = stage.GetLength(0), width = stage.GetLength(1);
        for (int k = 0; k < height; k++)
        {
            for (int l = 0; l < width; l++)
            {
                // Cell 0 is empty and cell n clones Prefabs[n - 1]. The grid is centred on the
                // origin with row 0 at the top: in a stage 5 wide and 3 high, cell (0, 0) lands at
                // (-2, 1) and cell (2, 4) at (2, -1).
                if (stage[k, l] > 0)
                    Instantiate(Prefabs[stage[k, l] - 1], new Vector3(l - (width - 1) / 2.0f, (height - 1) / 2.0f - k, 0), new Quaternion());
            }
        }
    }

    public void Clear()
    {
        // Repeated calls do nothing, so the targets explode and progress is recorded only once.
        if (cleared)
            return;
        cleared = true;

        foreach (GameObject target in GameObject.FindGameObjectsWithTag("Target"))
        {
            Instantiate(ExplosionA, target.transform.position, new Quaternion());
            Destroy(target);
        }
        StartCoroutine(ShowClearMenu(ParameterHolder.Clear()));
    }

    private IEnumerator ShowClearMenu(bool stageCleared)
    {
        // 爆発が終わるまで待つ
        yield return new WaitForSeconds(1.0f);
        UIManager.UIPad pad = UIManager.UIPad.ClearMenu;
        if (stageCleared)
        {
            UI.EditStageClearUI();
            pad = UIManager.UIPad.StageClear;
        }
        else if (ParameterHolder.Field == 8)
            UI.Field8Clear();
        StartCoroutine(UI.SlideUI(pad, true));
        StartCoroutine(UI.SlideCamera(1));
    }
}
