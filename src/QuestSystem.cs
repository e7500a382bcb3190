/*
 * Tracks a kill quest. Death lowers EnemyCount for each enemy killed, this component shows
 * defeated/total every frame, and it loads the next scene in build order, wrapping to the first,
 * once the count reaches zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class QuestSystem : MonoBehaviour
{
    [Header("Enemy")] 
    public int EnemyCount;

    [Header("UI")] 
    public string Title;
    public TextMeshProUGUI QuestTitle;
    public TextMeshProUGUI CurrentNum;

    private int SceneCount;
    private int maxcountEnemy;

    void Start()
    {
        SceneCount = SceneManager.sceneCountInBuildSettings;
        QuestTitle.text = Title;
        // The starting count is taken as the total, so it must match the enemies placed in the
        // scene. With 5 total and 2 left, the UI reads 3/5.
        maxcountEnemy = EnemyCount;
    }

    void Update()
    {
        UpdateQuestUI();
        NextScene();
    }

    void UpdateQuestUI()
    {
        CurrentNum.text = $"{maxcountEnemy-EnemyCount}/{maxcountEnemy}";
    }
    
    private void NextScene()
    {
        if (EnemyCount == 0){
            SceneManager.LoadScene((SceneManager.GetActiveScene().buildIndex+1) % SceneCount);
        }
    }
}
