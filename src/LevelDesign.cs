/*
 * Tracks the player's level and the progress toward the next one. Awake loads the saved level and
 * in-level points, saves the fill fraction as "LevelProgress" and sets how many powers and enemy
 * types are unlocked. ChickForLevelUp rereads the saved points, subtracts the current level's
 * requirement and calls LevelUp once enough have been gathered. LevelUp awards bonus points, saves
 * the new level and logs an analytics event.
 */
using UnityEngine;

public class LevelDesign : MonoBehaviour {
    int TotalProgress;

    public int PowersUnlocked;
    public int EnemyUnlocked;
    /// <summary>
    /// Forty thresholds; entry i is the number of in-level points needed to leave level i.
    /// </summary>
    int[] LevelUpReqPoints = { 50, 350, 600, 1000, 1800, 3000, 4000, 5200, 7500, 10000, 13000, 16500, 20000, 25000, 30000, 35000, 40000, 45000, 50000, 55000, 60000, 65000, 70000, 75000, 80000, 95000, 100000, 105000, 110000, 115000, 120000, 125000, 130000, 135000, 140000, 145000, 150000, 155000, 160000, 200000 };
    public int Level;

    public PowerEnemyProgress PowerEnemyProgress;
    public GameObject POP;

	// Use this for initialization
	void Awake () {
        Level = SaveLoad.GetInt("Level");
        TotalProgress = SaveLoad.GetInt("TotalProgress");

        // Clamps only the local copy used for the table lookup; the saved level is not rewritten.
        if(Level > LevelUpReqPoints.Length - 1) {
            print("Win All Levels");
            Level = LevelUpReqPoints.Length - 1;///Keep the progress bar!
        }
        // Example: 175 points at level 1 gives 175/350 = 0.5. Stored as "LevelProgress", the key the
        // home screen reads.
        float Progress = (float)TotalProgress / LevelUpReqPoints[Level];
        SaveLoad.SetFloat("LevelProgress", Progress);
        LevelState();
    }
    public void ChickForLevelUp() {
        Level = SaveLoad.GetInt("Level");

        if (Level >= LevelUpReqPoints.Length) {
            return;
        }
        TotalProgress = SaveLoad.GetInt("TotalProgress");
        print("TotalProgress " + TotalProgress);
        print("LevelUpReqPoints "+ LevelUpReqPoints[Level]);
        // At most one level is gained per call. Example: level 0 with 400 points leaves 350 at
        // level 1, which equals that level's 350 threshold. Progress then reads 1.0 until the next
        // call levels up again.
        if (TotalProgress >= LevelUpReqPoints[Level]) {
            TotalProgress = TotalProgress - LevelUpReqPoints[Level];
            SaveLoad.SetInt("TotalProgress", TotalProgress);
            LevelUp();
            // Uses the new Level index, since LevelUp has already incremented it.
            float Progress = (float)TotalProgress / LevelUpReqPoints[Level];
            print("Prog " + Progress);
            SaveLoad.SetFloat("LevelProgress", Progress);
        }
        else {
            float Progress = (float)TotalProgress / LevelUpReqPoints[Level];
            print("Prog " + Progress);
            SaveLoad.SetFloat("LevelProgress", Progress);
        }
    }
    public void LevelUp() {
        if(Level < LevelUpReqPoints.Length - 1) {
            // The bonus uses the level before the increment: leaving level 0 gives nothing, and
            // leaving level 3 gives 30.
            SaveLoad.SetInt("Points", SaveLoad.GetInt("Points") + Level * 10);
            Level++;

            if (Level == 1) {
                // Reaching level 1 clears the saved ShowControl flag that LoadScene sets for new
                // users.
                SaveLoad.SetBool("ShowControl", false);
            }
            string LevelEvent = "LevelUp_" + Level.ToString();
            AnalyticsService.LogEvent(LevelEvent);

            LevelState();
            print("LevelUp" + Level);
            SaveLoad.SetInt("Level", Level);
        }
        else {
            print("Win All Levels");
        }
    }

    void ProUI() {
        POP.SetActive(true);
    }

    void LevelState() {
        // Levels above 10 fall to the default, which gives the same unlock counts as levels 7 to
        // 10.
        switch (Level) {
            case 0:
                PowersUnlocked = 0;
                EnemyUnlocked = 0;
                break;
            case 1:
                PowersUnlocked = 1;
                EnemyUnlocked = 2;
                break;
            case 2:
                PowersUnlocked = 1;
                EnemyUnlocked = 3;
                break;
            case 3:
                PowersUnlocked = 2;
                EnemyUnlocked = 3;
                break;
            case 4:
                PowersUnlocked = 2;
                EnemyUnlocked = 4;
                break;
            case 5:
                PowersUnlocked = 2;
                EnemyUnlocked = 4;
                break;
            case 6:
                PowersUnlocked = 2;
                EnemyUnlocked = 4;
                break;
            case 7:
                PowersUnlocked = 3;
                EnemyUnlocked = 5;
                break;
            case 8:
                PowersUnlocked = 3;
                EnemyUnlocked = 5;
                break;
            case 9:
                PowersUnlocked = 3;
                EnemyUnlocked = 5;
                break;
            case 10:
                PowersUnlocked = 3;
                EnemyUnlocked = 5;
                break;
            default:
                PowersUnlocked = 3;
                EnemyUnlocked = 5;
                break;
        }
    }
}
