/*
 * Runs one dialogue at a time through a single shared instance. StartDialogue resets the line
 * index, opens the panel and shows the first line. Each Space press then goes to DisplayNextLine,
 * which either finishes the line being typed or starts TypeSentence on the next one. isTyping,
 * currentSentence and currentLine carry this state between presses. Past the last line,
 * EndDialogue hides the panel and, if isNextLevel is set, loads the next scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class DialogueManager : MonoBehaviour
{
    public static DialogueManager Instance;

    [Header("UI Elements")]
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dialogueText;
    public Image portraitImage;
    public GameObject dialoguePanel;
    public AudioClip typingSound;
    [Header("Settings")] 
    public float typingSpeed = 0.05f;
    
    public bool isNextLevel;

    private Dialogue currentDialogue;
    private int currentLine;
    private bool isTyping;
    private string currentSentence;

    private void Awake()
    {
        // A second manager destroys its whole GameObject, so only the first one is reachable
        // through Instance.
        if (Instance == null) Instance = this;
        else Destroy(gameObject);
        
        dialoguePanel.SetActive(false);
    }

    public void StartDialogue(Dialogue dialogue)
    {
        if (dialogue == null || dialogue.lines == null || dialogue.lines.Length == 0)
        {
            Debug.LogError("Dialogue is null or has no lines!");
            return;
        }

        currentDialogue = dialogue;
        currentLine = 0;
        dialoguePanel.SetActive(true);
        DisplayNextLine();
    }

    public void DisplayNextLine()
    {
        // A press during typing stops the typing coroutine and shows the full sentence.
        // currentLine was already advanced when typing began, so the next press moves on to the
        // following line.
        if (isTyping)
        {
            StopAllCoroutines();
            dialogueText.text = currentSentence;
            isTyping = false;
            return;
        }

        if (currentDialogue == null || currentLine >= currentDialogue.lines.Length)
        {
            EndDialogue();
            return;
        }

        DialogueLine line = currentDialogue.lines[currentLine];
        if (line == null)
        {
            Debug.LogError($"Line {currentLine} is null!");
            // Null entries are skipped by recursing, so for lines [A, null, B] the press after A
            // shows B.
            currentLine++;
            DisplayNextLine();
            return;
        }

        // Устанавливаем имя только если оно не null
        nameText.text = line.characterName ?? "";
        portraitImage.sprite = line.characterPortrait;
        currentSentence = line.text ?? "";
        StartCoroutine(TypeSentence(currentSentence));
        currentLine++;
    }

    private IEnumerator TypeSentence(string sentence)
    {
        // For empty text isTyping is never set, so the next press advances straight to the
        // following line.
        if (string.IsNullOrEmpty(sentence))
            yield break;

        isTyping = true;
        dialogueText.text = "";

        foreach (char letter in sentence)
        {
            dialogueText.text += letter;
            if (typingSound != null && Camera.main != null)
            {
                AudioSource.PlayClipAtPoint(typingSound, Camera.main.transform.position);
            }
            yield return new WaitForSeconds(typingSpeed);
        }

        isTyping = false;
    }

    private void EndDialogue()
    {
        dialoguePanel.SetActive(false);
        if (isNextLevel)
        {
            // The modulo wraps past the last scene: with 5 scenes, build index 4 gives (4 + 1) % 5
            // = 0.
            SceneManager.LoadScene((SceneManager.GetActiveScene().buildIndex + 1) % SceneManager.sceneCountInBuildSettings);
        }
    }
    
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && dialoguePanel.activeInHierarchy)
        {
            DisplayNextLine();
        }
    }
}
