/*
 * When enabled, reads the unlocked power and enemy counts from a LevelDesign reference and turns
 * on that many leading icons in each list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerEnemyProgress : MonoBehaviour {

    public List<Image> PowersImg = new List<Image>();
    public List<Image> EnemysImg = new List<Image>();

    public LevelDesign LevelDesign;

    private void OnEnable()
    {
        PowerEnemyProg(LevelDesign.PowersUnlocked, LevelDesign.EnemyUnlocked);
    }
    /// <summary>
    /// This only activates images and never deactivates them, so icons shown earlier stay on. Each
    /// count must not exceed its list's size, or indexing past the end throws.
    /// </summary>
    public void PowerEnemyProg(int power, int enemy)
    {
        for (int i = 0; i < power; i++)
        {
            PowersImg[i].gameObject.SetActive(true);

        }
        for (int i = 0; i < enemy; i++)
        {
            EnemysImg[i].gameObject.SetActive(true);
        }
    }
    void DeActive()
    {
        gameObject.SetActive(false);
    }
}
