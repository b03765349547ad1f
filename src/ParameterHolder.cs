/*
 * Holds game state in static fields that outlive scene loads, and persists progress in
 * PlayerPrefs. The first Awake reads the saved story, review and progress values and parses every
 * stage asset into grids; later instances skip loading because of the static loaded flag. Clear,
 * AddStory and OnReview update the state and save it at once.
 */
using System.IO;
using UnityEngine;

public class ParameterHolder : MonoBehaviour
{
    public enum Mode
    {
        Original,
        Edit
    };
    public TextAsset[] StageAssets;
    public static int Stage;
    public static int restStaminaTime { get; set; }//最後にスタミナを消費してからの経過秒数
    public static int NumStage;
    /// <summary>
    /// Indexed [stage, field] and then [row, column]; a field missing from its asset stays null.
    /// </summary>
    public static int[,][,] stages;
    public static int Field;
    public static bool[,] Cleared;
    public static int Story;
    public static bool[,] BallEyeLeftData;
    public static bool BallEyeLeft = false;
    public static Mode mode;
    public static bool SetReview;
    public static bool Reviewed;
    public static int MaxStage;

    public static bool loaded;

    void Awake()
    {
        if (!loaded)
        {
            // -1 is the default when nothing has been saved.
            Story = PlayerPrefs.GetInt("Story", -1);
            Reviewed = PlayerPrefs.GetInt("Reviewed", 0) == 1;
            loaded = true;
            NumStage = StageAssets.Length;
            Cleared = new bool[StageAssets.Length, 9];
            stages = new int[StageAssets.Length, 9][,];
            BallEyeLeftData = new bool[StageAssets.Length, 9];

            MaxStage = PlayerPrefs.GetInt("MaxStage", 0);

            for (int i = 0; i < StageAssets.Length; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    Cleared[i, j] = PlayerPrefs.GetInt("C" + i.ToString() + "," + j.ToString(), 0) == 1;
                }
            }
            // read data from assets
            for (int i = 0; i < StageAssets.Length; i++)
            {
                StringReader sr = new StringReader(StageAssets[i].text);
                for (int j = 0; j < 9; j++)
                {
                    // An asset with fewer than nine blocks stops early.
                    if (sr.Peek() <= -1) break;
                    string line = sr.ReadLine();
                    string[] values = line.Split(',');
                    // Each block starts with a header line of width, height and a flag that
                    // becomes BallEyeLeftData, followed by height rows of comma-separated cells;
                    // an empty cell reads as 0, so the row 1,,2 gives 1, 0, 2.
                    int width = int.Parse(values[0]), height = int.Parse(values[1]);
                    BallEyeLeftData[i, j] = int.Parse(values[2]) == 1;
                    stages[i, j] = new int[height, width];
                    for (int k = 0; k < height; k++)
                    {
                        line = sr.ReadLine();
                        string[] s = line.Split(',');
                        for (int l = 0; l < width; l++)
                        {
                            if (s[l] == string.Empty)
                                stages[i, j][k, l] = 0;
                            else
                                stages[i, j][k, l] = int.Parse(s[l]);
                        }
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static bool Clear()
    {
        // Marks the current Field of the current Stage as cleared and saves it under C, the stage,
        // a comma and the field, such as C0,4.
        Cleared[Stage, Field] = true;
        PlayerPrefs.SetInt("C" + Stage.ToString() + "," + Field.ToString(), 1);
        PlayerPrefs.Save();

        int cnt = 0;
        for (int i = 0; i < 9; i++)
            if (Cleared[Stage, i])
                cnt++;
        // Unlocks the next stage only when all nine fields are cleared and this is the highest
        // unlocked stage; with Stage 0 and MaxStage 0 it raises MaxStage to 1 and returns true,
        // and clearing stage 0 again returns false.
        if (cnt == 9 && MaxStage == Stage && MaxStage < NumStage)
        {
            MaxStage++;
            PlayerPrefs.SetInt("MaxStage", MaxStage);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    public static void AddStory()
    {
        Story++;
        PlayerPrefs.SetInt("Story", Story);
        PlayerPrefs.Save();
    }

    public static void OnReview()
    {
        Reviewed = true;
        PlayerPrefs.SetInt("Reviewed", 1);
        PlayerPrefs.Save();

    }
}
