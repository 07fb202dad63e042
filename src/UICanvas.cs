using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas device to display the distance traveled on screen.
/// </summary>
public class UICanvas : MonoBehaviour
{
    private Wheelspin _wheelspin;

    private Transform _panel; // the panel that all the text will be contained in
    private Text _distanceText;

    private void Start()
    {
        // Takes the first Wheelspin found; the scene is expected to have one hero.
        _wheelspin = FindObjectOfType<Wheelspin>();
        
        _panel = transform.GetChild(0);
        _distanceText = _panel.GetChild(0).GetComponent<Text>();
    }

    private void Update()
    {
        // Shows the floored, coefficient-scaled distance, not raw units.
        _distanceText.text = "Distance: " + _wheelspin.GetDistanceTraveled();
    }
}
