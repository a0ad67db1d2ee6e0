/*
 * Static lookup tables of per-level data, all addressed by a level's build index. GameLevelStart
 * reads CamPos and OrthoSize at GameManager's buildIndex to set the opening camera framing. It
 * then lerps the camera toward entry 0 of the same two arrays, which serves as the in-play default
 * framing for every level. The string tables and the camera tables are separate arrays that line
 * up only by index, so adding a level means adding an entry at the same index in each array.
 */
using UnityEngine;

/// <summary>
/// Holds only static fields and is never instantiated by the code shown; every value is fixed at
/// type initialisation.
/// </summary>
public class DataLevels
{
    /// <summary>
    /// Entry i is the string "level" followed by i, for i from 0 to 32, so the 33 entries match the
    /// declared size exactly.
    /// </summary>
    public static string[] LevelNumber = new string[33] {"level0", "level1", "level2", "level3","level4","level5", "level6", "level7", "level8","level9","level10","level11","level12","level13","level14","level15","level16","level17","level18","level19","level20","level21","level22","level23","level24","level25","level26","level27","level28","level29","level30","level31","level32" };

    /// <summary>
    /// Parallel to LevelNumber: entry i names the level whose key is LevelNumber[i].
    /// </summary>
    public static string[] LevelName = new string[33] { "The Beginning","Baby Steps","The Hill","Twisted","Choices","The Leap","Holey","Ascent","The Challenge","Balance","Igneous","Crossroads","Parkour","Rhythm","Perseverance","Fidelity","Temptation","Losing Ground","Treacherous","Soft Landing","Decisions","The Mill","Mill on a Hill","Uphill","Shortcut","Feather Feet","Nimble","Dash","Adrenaline","Snowball","U Turn","Close Shave","Final Challenge" };

    /// <summary>
    /// Holds 35 entries against 33 in the string tables, so an index that is valid here is not
    /// necessarily valid in LevelName or LevelNumber. Entry 0 is also the target every level zooms
    /// back to. For example, buildIndex 2 opens at (-24.8, 23, -20) and then moves to (-20, 17.5,
    /// -20).
    /// </summary>
    public static Vector3[] CamPos = new Vector3[35] { new Vector3(-20.0f,17.5f, -20.0f),
                                                       new Vector3(-20.0f,19.5f, -20.0f),
                                                       new Vector3(-24.8f,23.0f, -20.0f),
                                                       new Vector3(-19.3f,28.5f, -20.0f),
                                                       new Vector3(-25.0f,32.0f, -20.0f),
                                                       new Vector3(-20.5f,31.0f, -20.0f),
                                                       new Vector3(-29.5f,33.0f, -20.0f),
                                                       new Vector3(-15f,34,-20f),
                                                       new Vector3(-34f,37.5f,-20f),
                                                       new Vector3(-26.5f,37.5f,-20f),
                                                       new Vector3(-20f,37f,-20f),
                                                       new Vector3(-28.5f,35f,-20f),
                                                       new Vector3(-32.5f,41.5f,-20f),
                                                       new Vector3(-34f,42f,-20f),
                                                       new Vector3(-28f,43.5f,-20f),
                                                       new Vector3(-17.5f,30.5f,-20f),
                                                       new Vector3(-29f,44.5f,-20f),
                                                       new Vector3(-31f,37.5f,-20f),
                                                       new Vector3(-22.5f,38f,-20f),
                                                       new Vector3(-31f,36.5f,-20f),
                                                       new Vector3(-26.75f,33.5f,-20f),
                                                       new Vector3(-21f,30f,-8f),
                                                       new Vector3(-28.5f,33.5f,-20f),
                                                       new Vector3(-30.5f,38f,-20f),
                                                       new Vector3(-21.5f,35.5f,-9.5f),
                                                       new Vector3(-21.5f,38f,-12.5f),
                                                       new Vector3(-27.5f,38f,-20f),
                                                       new Vector3(-34.2f,38f,-20f),
                                                       new Vector3(-11.8f,31f,-11.5f),
                                                       new Vector3(-22.5f,38f,-20f),
                                                       new Vector3(-23.5f,29.5f,-20f),
                                                       new Vector3(-24.5f,38f,-20f),
                                                       new Vector3(-20f,36.5f,-17f),
                                                       new Vector3(-25f,37f,-13.5f),
                                                       new Vector3(-24.6f,38.5f,-20f)
                                                     };

    /// <summary>
    /// Parallel to CamPos. Index 0 pairs size 10 with CamPos[0], so level 0 already starts at the
    /// default framing. Index 2 opens at size 16 and lerps down to 10.
    /// </summary>
    public static float[] OrthoSize = new float[35] { 10.0f, 10.0f, 16.0f, 19.0f, 24.0f, 23.0f, 28.0f, 28f, 34f, 26.5f, 26f,
                                                     25f, 29.5f, 32f, 30f, 21.5f, 31.5f, 38f, 28f, 29f, 25f, 29f, 28f, 33f, 29.5f, 34f,
                                                     35f, 33f, 28f, 28f, 21f, 25.5f, 31.5f, 29f, 34f
                                                    };

    // 0 - Cream, 1 - White
    public static Color32[] TextColor = new Color32[2] { new Color32(255, 245, 192, 255), Color.white };
}
