/*
 * Shows a simulated loading bar that fills in steps of 10 every 0.05 s. When full, it fades the
 * panel out and starts the game through GameManager.LoadGame.
 */
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class LoadPanel : MonoBehaviour {
    private CanvasGroup cg;
    private Slider slider;
    private Text progressText;

    public void Init() {
        cg = GetComponent<CanvasGroup>();
        slider = transform.Find("Slider").GetComponent<Slider>();
        progressText = transform.Find("progress").GetComponent<Text>();
        Open();
    }

    public void Open() {
        slider.maxValue = 100f;
        slider.value = 0;
        gameObject.SetActive(true);
        InvokeRepeating("Loading",0.1f,0.05f);
    }

    private void Loading() {
        // After a 0.1 s delay the bar starts at 0, and the tenth call reaches 100. The eleventh
        // call, about 0.6 s in, stops the repeat and starts the fade. The += 10 that follows is
        // clamped by the slider at 100.
        if (slider.value == 100) {
            slider.value = slider.maxValue;
            progressText.text = slider.value + "%";
            CancelInvoke();
            cg.DOFade(0,0.5f).OnComplete(() => {
                GameManager.instance.LoadGame();
                gameObject.SetActive(false);
            });
        }
        slider.value += 10;
        progressText.text = slider.value + "%";
    }

}
