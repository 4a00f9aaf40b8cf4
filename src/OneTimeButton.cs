/*
 * Hides this GameObject when its Button is clicked, so it can be pressed once until Activate shows
 * it again; RegisterCallback adds more click handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneTimeButton : MonoBehaviour
{
    private Button button;

    public void RegisterCallback(UnityEngine.Events.UnityAction callback)
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(callback);
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    void Awake()
    {
        // Awake runs before any outside RegisterCallback call, so the hiding listener is added
        // first.
        RegisterCallback(Deactivate);
    }
}
