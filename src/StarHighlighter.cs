/*
 * Shows a rating by making the first N of five star Buttons interactable and the rest not, where N
 * is the rating from 0 to 5. Every case sets all five buttons, so no star keeps a state from an
 * earlier call.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarHighlighter : MonoBehaviour
{

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public GameObject star4;
    public GameObject star5;

    /// <summary>
    /// All five star fields must be assigned, because each case calls GetComponent on every star.
    /// </summary>
    public void UpdateRating(int starRating)
    {
        switch (starRating)
        {
            // A rating of 0 sets every star button non-interactable.
            case 0:
                star1.GetComponent<Button>().interactable = false;
                star2.GetComponent<Button>().interactable = false;
                star3.GetComponent<Button>().interactable = false;
                star4.GetComponent<Button>().interactable = false;
                star5.GetComponent<Button>().interactable = false;
                break;
            case 1:
                star1.GetComponent<Button>().interactable = true;
                star2.GetComponent<Button>().interactable = false;
                star3.GetComponent<Button>().interactable = false;
                star4.GetComponent<Button>().interactable = false;
                star5.GetComponent<Button>().interactable = false;
                break;
            // For example, a rating of 2 leaves star1 and star2 interactable and star3 to star5
            // not.
            case 2:
                star1.GetComponent<Button>().interactable = true;
                star2.GetComponent<Button>().interactable = true;
                star3.GetComponent<Button>().interactable = false;
                star4.GetComponent<Button>().interactable = false;
                star5.GetComponent<Button>().interactable = false;
                break;
            case 3:
                star1.GetComponent<Button>().interactable = true;
                star2.GetComponent<Button>().interactable = true;
                star3.GetComponent<Button>().interactable = true;
                star4.GetComponent<Button>().interactable = false;
                star5.GetComponent<Button>().interactable = false;
                break;
            case 4:
                star1.GetComponent<Button>().interactable = true;
                star2.GetComponent<Button>().interactable = true;
                star3.GetComponent<Button>().interactable = true;
                star4.GetComponent<Button>().interactable = true;
                star5.GetComponent<Button>().interactable = false;
                break;
            // Only a rating of 5 turns all five stars on.
            case 5:
                star1.GetComponent<Button>().interactable = true;
                star2.GetComponent<Button>().interactable = true;
                star3.GetComponent<Button>().interactable = true;
                star4.GetComponent<Button>().interactable = true;
                star5.GetComponent<Button>().interactable = true;
                break;
            // Any other value, including negatives and ratings of 6 or more, falls here and turns
            // all five stars off, just like 0.
            default:
                star1.GetComponent<Button>().interactable = false;
                star2.GetComponent<Button>().interactable = false;
                star3.GetComponent<Button>().interactable = false;
                star4.GetComponent<Button>().interactable = false;
                star5.GetComponent<Button>().interactable = false;
                break;
        }
    }
}
