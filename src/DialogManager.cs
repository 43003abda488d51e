/*
 * Owns the dialog UI: a blue label and text used for flavor text, a red pair for other dialog, and
 * a separate area label. Label and DialogText point at whichever pair was shown last, starting as
 * the blue pair. ClearDisplay hides that pair together with the area label. DialogActive tells
 * DialogHolder whether a dialog is currently up.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
    [SerializeField]
    public GameObject RedLabel;
    [SerializeField] 
    public GameObject BlueLabel;

    [SerializeField] 
    public Text BlueText;

    [SerializeField] 
    public Text RedText;

    [SerializeField]
    public GameObject AreaLabel;
    public Text DialogText;
    public Text AreaText;

    public bool DialogActive;

    private GameObject Label;

    void Start()
    {
        if(RedLabel == null || BlueLabel == null)
        {
            Debug.Log("Manager is without a display box for dialog. Suggested that you link GameObject with an image to use as a background for text.");
        }
        Label = BlueLabel;
        DialogText = BlueText;
    }

    // Update is called once per frame
    void Update()
    {
        // Falls back to the blue pair if either reference is missing, so ClearDisplay has
        // something to hide before any dialog has been shown.
        if(DialogText == null)
        {
            DialogText = BlueText;
        }
        if(Label == null)
        {
            Label = BlueLabel;
        }
    }

    public void DisplayText(string Message, bool IsFlavorText)
    {
        if(IsFlavorText)
        {
            Label = BlueLabel;
            DialogText = BlueText;
        }
        else
        {
            Label = RedLabel;
            DialogText = RedText;
        }
        Label.SetActive(true);
        DialogText.text = Message;
        DialogActive = true;
        Debug.Log("Display has been activated.");
    }

    public void DisplayAreaText(string Area)
    {
        AreaLabel.SetActive(true);
        AreaText.text = Area;
    }

    public void ClearDisplay()
    {
        // The area label is hidden together with the last-shown dialog pair, so one T press clears
        // both.
        AreaLabel.SetActive(false);
        Label.SetActive(false);
        DialogText.text = string.Empty;
        DialogActive = false;
        Debug.Log("Display has been cleared.");
    }
    
}
