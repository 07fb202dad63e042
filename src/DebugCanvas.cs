using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas device to display debug information on screen.
/// </summary>
public class DebugCanvas : MonoBehaviour
{
    private Wheelspin _wheelspin;

    private Transform _panel; // the panel that all the text will be contained in
    private Text _speedText;

    private void Start()
    {
        // Disable debug mode in release version
        if (!CONSTS.DEBUG_MODE)
        {
            // Deactivating the object also stops Update from running.
            gameObject.SetActive(false);
            return;
        }
        
        _wheelspin = FindObjectOfType<Wheelspin>();

        _panel = transform.GetChild(0);
        _speedText = _panel.GetChild(0).GetComponent<Text>();
    }

    private void Update()
    {
        // Exit in release version
        if (!CONSTS.DEBUG_MODE) return;
        
        _speedText.text = "Speed: " + _wheelspin.GetInstantaneousLinearVelocity();
    }
}
