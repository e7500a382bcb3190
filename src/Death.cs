/*
 * Ends a life in one of two ways: the player's death freezes time and shows the restart UI, which
 * Restart undoes by reloading the scene, while an enemy's death lowers the quest count and removes
 * the enemy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Death : MonoBehaviour
{
    public bool isPlayer;
    public QuestSystem Quest;
    public GameObject RestartUI;
    public void Restart()
    {
        Time.timeScale = 1;
        Menu.GameIsPaused = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void kill()
    {
        if (isPlayer)
        {
            RestartUI.SetActive(true);
            Time.timeScale = 0f;
        }
        else
        {
            Quest.EnemyCount--;
            Destroy(gameObject);
        }
    }
}
