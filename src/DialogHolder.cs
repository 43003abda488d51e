/*
 * A 2D trigger zone that shows its Dialog string through the scene's DialogManager in one of four
 * modes. In prompt mode, entering shows the Prompt object and R shows the dialog. An area display
 * shows area text on entry, and plain dialog shows on entry. Flavor text waits for R while the
 * player is inside. Pressing T closes any open dialog. Leaving hides the prompt, or otherwise
 * clears the display and, for one-time holders, deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogHolder : MonoBehaviour
{
	[SerializeField]
	private string Dialog;
    public bool IsFlavorText;
    public bool RequireInput;
    public bool PromptPlayer;
    public bool OneTimeActivate;
    [SerializeField]
    private bool IsAreaDisplay;
    public GameObject Prompt;
    
	private DialogManager DM;
    private bool PromptActive;
    private bool PlayerInside;

	private void Start()
	{
		DM = FindObjectOfType<DialogManager>();
        gameObject.SetActive(true);
	}

    private void Update()
    {
        if(PromptActive && Input.GetKeyUp(KeyCode.R))
        {
            Prompt.SetActive(false);
            PromptActive = false;
            // DisplayText sets DialogActive, so the flavor-text check below is skipped on this
            // same frame and the dialog is not shown twice.
            DM.DisplayText(Dialog, IsFlavorText);
        }
        // Key-up holds for one frame only, so flavor text polls R here, not in the physics step.
        if(PlayerInside && IsFlavorText && !DM.DialogActive && Input.GetKeyUp(KeyCode.R))
        {
            DM.DisplayText(Dialog, IsFlavorText);
        }
        // T closes whatever dialog is open, whichever holder opened it.
        if(DM.DialogActive && Input.GetKeyDown(KeyCode.T))
        {
            DM.ClearDisplay();
        }
        
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // Flavor text only appears on R while no other dialog is open; Update polls R while the
        // player is inside.
        if(collision.GetComponent<PlayerController>())
        {
            PlayerInside = true;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {

        // Prompt mode takes precedence over area and plain dialog. Flavor text shows nothing on
        // entry and waits for R in Update.
        if(PromptPlayer)
        {
            if(collision.GetComponent<PlayerController>())
            {
                Prompt.SetActive(true);
                PromptActive = true;
                Debug.Log("Prompt has been turned on.");
            }
        }
        else
        {
            if(IsAreaDisplay)
            {
                if(collision.GetComponent<PlayerController>())
                {
                    DM.DisplayAreaText(Dialog);
                }
            }                
            else if(!IsFlavorText)
            {    
                if(collision.GetComponent<PlayerController>())
                {
                    DM.DisplayText(Dialog, IsFlavorText);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.GetComponent<PlayerController>())
        {
            PlayerInside = false;
        }
        // A player leaving while a prompt is up only hides the prompt. ClearDisplay and the
        // one-time deactivation happen only when no prompt is active.
        if(PromptActive)
        {
            if(collision.GetComponent<PlayerController>())
            {
                Debug.Log("PRompt CLear");
                Prompt.SetActive(false);
                PromptActive = false;
            }
        }
        else
        {
            if(collision.GetComponent<PlayerController>())
            {
                DM.ClearDisplay();
                if(OneTimeActivate)
                {
                    Debug.Log("This object was a one time use.");
                      gameObject.SetActive(false);
                }
            }
        }
    }
}
