using UnityEngine;

public class HowToPlay : MonoBehaviour
{
    #region Editor fields

    /// <summary>
    /// An array of 'pages' to be viewed in the tutorial.
    /// </summary>
    public GameObject[] pages;

    /// <summary>
    /// UI Button assigned to preview the next page.
    /// </summary>
    public UnityEngine.UI.Button nextButton;

    /// <summary>
    /// UI button assigned to preview the previous page.
    /// </summary>
    public UnityEngine.UI.Button prevButton;

    #endregion

    /// <summary>
    /// The current preview page for the tutorial.
    /// </summary>
    private int currentPage = 0;

    #region Unity Methods

    void Start()
    {
        nextButton.onClick.AddListener(() =>
        {
            CurrentPage++;
        });
        prevButton.onClick.AddListener(() =>
        {
            CurrentPage--;
        });
        Invalidate();
    }

    #endregion

    #region Property

    /// <summary>
    /// Gets or sets the current page.
    /// </summary>
    /// <value>The current page.</value>
    public int CurrentPage
    {
        get
        {
            return currentPage;
        }
        set
        {
            // Out-of-range pages are ignored, so the buttons cannot step past either end.
            if (value < 0 || value > pages.Length - 1)
                return;

            currentPage = value;
            Invalidate();
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Invalidate this instance.
    /// </summary>
    private void Invalidate()
    {
        // Hides Next on the last page and Prev on the first; both are hidden with a single page.
        nextButton.gameObject.SetActive(currentPage != (pages.Length - 1));
        prevButton.gameObject.SetActive(currentPage != 0);

        for (int i = 0; i < pages.Length; i++)
        {
            // Exactly one page is active at a time.
            pages[i].SetActive(i == currentPage);
        }
    }

    #endregion
}
