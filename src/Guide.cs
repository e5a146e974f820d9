/*
 * The tutorial's pointer: Show moves its Pointer child onto the target image and shows the guide.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guide : MonoBehaviour
{
    public Image target;

    public void Show()
    {
        transform.Find("Pointer").position = target.transform.position;
        gameObject.SetActive(true);
    }
}
