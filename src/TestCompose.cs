/*
 * Test screen: on Start it sets up ComposeManager, then wires three buttons to fill a cell with
 * index 0, drop gift 0, and change the terrace count by 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestCompose : MonoBehaviour
{
    public Button normalButton;
    public Button specialButton;
    public Button listButton;
    void Start()
    {
        ComposeManager.instance.Init();
        normalButton.onClick.AddListener(() =>
        {
            ComposeManager.instance.OnFillItem(0);
        });
        specialButton.onClick.AddListener(() =>
        {
            ComposeManager.instance.OnFallGift(0, 0);
        });
        listButton.onClick.AddListener(() =>
        {
            ComposeManager.instance.OnChangeTerraceCount(1);
        });
    }


}
