using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    [SerializeField] GameObject Authors;
    private bool isAuthors = true;
    /// <summary>
    /// Static so the pause state is shared by every Menu instance.
    /// </summary>
    public static bool GameIsPaused; // Определяет состояние игры
    /// <summary>
    /// Only menus with isPlayed set react to Escape, which keeps the main menu from pausing.
    /// </summary>
    public bool isPlayed;
    public GameObject pauseMenuUI;
    private int SceneCount;

    void Start()
    {
        // Запоминаем количество сцен
        SceneCount = SceneManager.sceneCountInBuildSettings;
    }

    public void NextLevel()
    {
        //Загружаем следующию сцену
        Time.timeScale = 1.0f;
        GameIsPaused = false;
        SceneManager.LoadScene((SceneManager.GetActiveScene().buildIndex+1) % SceneCount);
    }

    /// <summary>
    /// The index wraps by scene count, so 7 with 5 scenes loads scene 2.
    /// </summary>
    public void LoadLevel(int index = 0)
    {
        //Загружаем сцену по индексу
        Time.timeScale = 1.0f;
        GameIsPaused = false;
        SceneManager.LoadScene(index%SceneCount);
    }

    public void ExitToMenu()
    {
        //Загружаем главное меню
        Time.timeScale = 1.0f;
        GameIsPaused = false;
        SceneManager.LoadScene(0);
    }
    
    public void Exit()
    {
        Debug.Log("Выход");
        Application.Quit();
    }

    /// <summary>
    /// Resume restores timeScale to 1, undoing the freeze from Pause.
    /// </summary>
    public void Resume()
    {
        //Убираем меню
        pauseMenuUI.SetActive(false);
        // Возвращаем обычную скорость времени
        Time.timeScale = 1.0f;
        // Состояние игры снимается с паузы
        GameIsPaused = false;
    }
    
    public void AuthorsActive(){
        // Each call toggles the credits panel; the first call shows it.
        Authors.SetActive(isAuthors);
        isAuthors = !isAuthors;
    }
    
    void Pause()
    {
        //Делаем меню ативным
        pauseMenuUI.SetActive(true);
        // Останавливаем время, что приводит к полной остановке игры
        Time.timeScale = 0f;
        // Состояние игры устанавливается на паузу
        GameIsPaused = true;
    }

    // Метод Update вызывается каждый кадр, в том числе во время паузы
    void Update()
    {
        // Проверяет, была ли нажата клавиша Escape и соответствующее состояние игры
        if (Input.GetKeyDown(KeyCode.Escape) && isPlayed)
        {
            // Escape toggles between paused and running.
            if (GameIsPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }
}
