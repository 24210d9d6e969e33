/*
 * A selectable answer slot: clicking it registers its object with its CalculatorPanel and lights
 * its Outline; expected and answer hold target and entered text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlankSpace : MonoBehaviour
{
    [SerializeField]
    public string expected;
    [SerializeField]
    public string answer;
    [SerializeField]
    public CalculatorPanel manager;

    public void Awake()
    {
        // Starts unhighlighted until SetFoccus or a click turns the Outline on.
        GetComponent<Outline>().enabled = false;
    }

    public void OnClick()
    {
        manager.setBlank(this.gameObject);
        SetFoccus();

    }

    public void SetFoccus()
    {
        GetComponent<Outline>().enabled = true;
    }
    public void disableOutline()
    {
        GetComponent<Outline>().enabled = false;
    }
}
