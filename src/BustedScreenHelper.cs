/*
 * Runs the busted screen. On enable it hides the panel, posts a sound event and waits fadeTime
 * seconds. ShowBustedPanel then switches the UI canvas to world space, spawns the active character
 * in front of the main camera and reveals the panel. While the screen is shown, ActiveMenuManager
 * changes park the character at the origin when the hint element is active and return it to its
 * cached position otherwise. On disable the canvas, camera and screen filter are put back and the
 * character is despawned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Lean;

public class BustedScreenHelper : MonoBehaviour
{
    public GameObject bustedPanelContent;
    public GameObject defaultSelectedButton;
    public Text txtPugName;
    public float charVerticalOffset;
    public float charRotation;

    SceneFadeInOut fade;
    Camera cam;
    GameObject bustedChar;
    Vector3 charSpawnLocation;
    float fadeTime;
    public float charScaleFactor = 1.0f;
    Vector3 tempCharScale = new Vector3();

    public bool bustedCharHidden = false;
    public Vector3 pugPositionCache;

    void Awake()
    {
        cam = GameObject.Find("BustedCamera").GetComponent<Camera>();
        fade = GameObject.Find("ControlObject").GetComponentInChildren<SceneFadeInOut>();
    }

    void Start()
    {
        ActiveMenuManager.instance.OnActiveMenuElementChangeEvent += ScreensUpdated;    
    }

    void OnEnable()
    {
        // Clears a character left from an earlier showing before a new one is spawned.
        if (bustedChar != null)
        {
            LeanPool.Despawn(bustedChar, 0);
        }

        EventSystem.current.SetSelectedGameObject(defaultSelectedButton);

        AkSoundEngine.PostEvent (3554656209u, this.gameObject);

        bustedPanelContent.SetActive(false);
        // The panel content stays hidden until ShowBustedPanel runs after fadeTime seconds.
        Invoke("ShowBustedPanel", fadeTime);
    }

    void ScreensUpdated()
    {
        if (ActiveMenuManager.instance.IsUiElementAcitve(UiMenuElements.UiHint))
        {
            HideBustedChar();
        }
        else
        {
            ShowBustedChar();
        }

    }

    void ShowBustedPanel()
    {
        txtPugName.text = CharManager.instance.GetActiveChar().GetCharName();

        CameraSmoothLookAt.instance.DisablecreenFilter();
        Control.instance.ui.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        Control.instance.ui.GetComponent<Canvas>().planeDistance = 3.0f;
        Control.instance.ui.GetComponent<Canvas>().worldCamera = Camera.main;
        CameraSmoothLookAt.instance.SetupStaticCamera(cam);

        // Viewport point (0.5, 0.5, 1) is the screen centre one unit in front of the camera, and
        // charVerticalOffset then shifts it up or down.
        charSpawnLocation = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 1));
        charSpawnLocation.y = charSpawnLocation.y + charVerticalOffset;
        
        bustedChar = Instantiate(CharManager.instance.GetPrefabForActiveChar(), charSpawnLocation, Quaternion.identity);

        tempCharScale = bustedChar.transform.localScale;
        tempCharScale *= charScaleFactor;
        bustedChar.transform.localScale = tempCharScale;

        // The character faces the camera first, then turns by charRotation about world up. For
        // example, 180 leaves its back to the camera.
        bustedChar.transform.LookAt(Camera.main.transform.position);
        
        bustedChar.transform.Rotate(Vector3.up, charRotation);

        // Cached so ShowBustedChar can restore this spot after HideBustedChar has moved the
        // character to the origin.
        pugPositionCache = bustedChar.transform.position;
        bustedCharHidden = false;

        bustedPanelContent.SetActive(true);

        fade.FadeToClear(fadeTime);
    }

    public void ShowBustedChar()
    {
        if (bustedChar)
        {
            bustedChar.transform.position = pugPositionCache;
            bustedCharHidden = false;
        }
    }

    public void HideBustedChar()
    {
        if (bustedChar)
        {
            bustedChar.transform.position = Vector3.zero;
            bustedCharHidden = true;
        }
    }

    public void OnPlayPressed()
    {
        GameObject.Find("ControlObject").GetComponent<Control>().MoveToSetupGameState ();
    }

    void OnDisable()
    {
        // Undoes the world-space canvas setup made in ShowBustedPanel.
        Control.instance.ui.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        Control.instance.ui.GetComponent<Canvas>().worldCamera = Camera.main;

        CameraSmoothLookAt.instance.ResetScreenFilter();
        fade.FadeToClear(fadeTime);
        

        CameraSmoothLookAt.instance.SetupStaticCamera();

        LeanPool.Despawn (bustedChar, 0);

        AkSoundEngine.SetRTPCValue("Busted", 100);
    }


}
