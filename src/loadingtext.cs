/*
 * Animates a loading screen's fill image and percentage text, then starts the app. Start resets
 * the fill, turns on two canvases and starts Loading. Loading runs only if LoadDesign.versionCheck
 * is already true. Once past 10% it calls GetDatas.OnApp and hides those canvases. At 100% it
 * saves and uploads a new design or shows a preview, sets loadUnity, and hides the home screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class loadingtext : MonoBehaviour
{
    public GameObject HomeScreenCanvas;
    public GameObject ObjectListCanvas;
    public GameObject AddFabricsCanvas;
    private RectTransform rectComponent;
    [HideInInspector]
    public Image imageComp;
    [HideInInspector]
    public string designMode;
    public Text text;
    public Text textNormal;

    private bool startApp = true;

    void Start()
    {
        rectComponent = GetComponent<RectTransform>();
        imageComp = rectComponent.GetComponent<Image>();
        imageComp.fillAmount = 0;
        ObjectListCanvas.SetActive(true);
        AddFabricsCanvas.SetActive(true);
        Resources.UnloadUnusedAssets();
        StartCoroutine(Loading());
    }

    IEnumerator Loading()
    {
        if (FindObjectOfType<LoadDesign>().versionCheck)
        {
            int i = 0;
            while (imageComp.fillAmount < 1)
            {
                // i is the truncated percentage, e.g. fill 0.109 gives 10, which still counts as
                // the first band.
                i = (int)(imageComp.fillAmount * 100f);
                if (i <= 10)
                {
                    // 100 * 0.001 gives 0.1 fill per second, so each band where it applies
                    // advances about 10% per second.
                    imageComp.fillAmount += (100 * 0.001f) * Time.deltaTime;
                    textNormal.text = "Initializing...";
                }
                else if (i > 10 && i <= 90)
                {
                    // startApp makes OnApp and the canvas hiding run once, on the first frame past
                    // 10%.
                    if (startApp)
                    {
                        FindObjectOfType<GetDatas>().OnApp();
                        ObjectListCanvas.SetActive(false);
                        AddFabricsCanvas.SetActive(false);
                        startApp = false;
                    }
                    // Only "New" mode advances the fill here; in other modes this loop does not
                    // raise it, so it stays in this band until fillAmount changes elsewhere, which
                    // the public imageComp allows.
                    if (designMode == "New")
                    {
                        imageComp.fillAmount += (100 * 0.001f) * Time.deltaTime;
                        textNormal.text = "Create design...";
                    }
                    else
                    {
                        textNormal.text = "Loading design...";
                    }
                }
                else if (i > 90)
                {
                    imageComp.fillAmount += (100 * 0.001f) * Time.deltaTime;
                    textNormal.text = "Please wait...";
                }
                // i is read before the fill is added, so the text shows the previous value and the
                // loop ends without ever displaying 100%.
                text.text = i.ToString() + '%';
                yield return null;
            }
            if (designMode == "New")
            {
                FindObjectOfType<SaveDesign>().AutoSaveRoom();
                FindObjectOfType<SaveDesign>().UploadServer();
            }
            else if (designMode == "Preview")
            {
                FindObjectOfType<UICanvasController>().ViewDesign();
            }
            // Set in every mode, after the mode-specific save or preview step.
            FindObjectOfType<UICanvasController>().loadUnity = true;
            Resources.UnloadUnusedAssets();
            HomeScreenCanvas.SetActive(false);
        }
    }
}
