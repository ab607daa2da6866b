/*
 * Drives a colour picker in which a vertical strip (Axis1) sets one primary channel, a 2D panel
 * (Axis2) sets the other two channels and a horizontal strip (Axis3) sets alpha, each held as a
 * 0–1 value in four private fields. Pointer handlers write those fields directly, while text-field
 * listeners build a colour and hand it to SetAxisFromColour, which moves the knobs and fills the
 * fields. UpdateColour then rebuilds the colour from the fields and pushes it to the panel
 * shaders, the numeric inputs and the CurrentColour swatch. SetPrimaryAxis swaps the panels'
 * shader materials to change which channels they show. The chosen colour leaves only through the
 * OnPickedColour callback when okButton runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class vc3ColorPicker : MonoBehaviour {

    #region Public Variables

    [Header("Settings")]
    public Color DefaultColor;

    /// <summary>
    /// Channel shown on the Axis1 strip; the Axis2 panel shows the remaining two channels of the
    /// same RGB or HSV space.
    /// </summary>
    public Axis PrimaryAxis = Axis.R;

    public ScaleMode Mode = ScaleMode.ZeroTo255;

    public bool StartVisible;

    /// <summary>
    /// Also controls whether the Axis3 alpha strip is shown and whether the hex text includes an
    /// alpha pair.
    /// </summary>
    public bool ShowAlpha;

    public bool ShowHex;

    public bool ShowRange;

    [Header("References")]
    public GameObject Axis1;

    public GameObject Axis1Knob;

    /// <summary>
    /// Panel whose width maps to axis2val1 and whose height maps to axis2val2.
    /// </summary>
    public GameObject Axis2;

    public GameObject Axis2Knob;

    /// <summary>
    /// Horizontal strip whose width maps to alpha.
    /// </summary>
    public GameObject Axis3;

    public GameObject Axis3Knob;

    public GameObject Axis3Container;

    /// <summary>
    /// The Image colour of this swatch is the picker's current colour; the text listeners and
    /// okButton read it back from here.
    /// </summary>
    public GameObject CurrentColour;

    public GameObject InputRed;

    public GameObject InputGreen;

    public GameObject InputBlue;

    public GameObject InputHue;

    public GameObject InputSaturation;

    public GameObject InputValue;

    public GameObject InputHex;

    public GameObject InputHexContainer;

    public GameObject InputAlpha;

    public GameObject InputAlphaContainer;

    public GameObject ModeText;

    public GameObject ModeButton;

    public GameObject OkButton;

    public GameObject CancelButton;

    /// <summary>
    /// Hidden in Start when alpha, hex and range are all turned off.
    /// </summary>
    public GameObject ExtendedPanel;

    #endregion


    #region Private variables

    /// <summary>
    /// Primary channel value from the Axis1 strip, 0–1.
    /// </summary>
    private float axis1val1 = 0;
    /// <summary>
    /// Panel x value, 0–1: the first of the two non-primary channels.
    /// </summary>
    private float axis2val1 = 0;
    /// <summary>
    /// Panel y value, 0–1: the second non-primary channel.
    /// </summary>
    private float axis2val2 = 0;
    /// <summary>
    /// Alpha from the Axis3 strip; starts at 1 so the colour is opaque until the strip is dragged.
    /// </summary>
    private float axis3val1 = 1;

    #endregion

    #region Normal functions

    /// <summary>
    /// Set by the PickColor overloads or directly; okButton calls it with the swatch colour.
    /// </summary>
    public delegate void OnPickedColourDelegate(Color color);
    public OnPickedColourDelegate OnPickedColour;

    public delegate void OnCancelPickerDelegate();
    public OnCancelPickerDelegate OnCancelPicker;

    /// <summary>
    /// Order matters: SetMode runs UpdateColour from the zeroed fields and paints the swatch black,
    /// so DefaultColor is written to the swatch afterwards. SetPrimaryAxis then reads the swatch
    /// back into the axis fields.
    /// </summary>
    void Start () {

        // Deactivating here does not stop the rest of Start, so the listeners below are still
        // registered.
        if (StartVisible) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }

        InputAlphaContainer.SetActive(ShowAlpha ? true : false);
        Axis3Container.SetActive(ShowAlpha ? true : false);
        InputHexContainer.SetActive(ShowHex ? true : false);
        ModeButton.SetActive(ShowRange ? true : false);

        if (!ShowAlpha && !ShowHex && !ShowRange) {
            ExtendedPanel.SetActive(false);
        }

        SetMode(Mode);
        CurrentColour.GetComponent<Image>().color = DefaultColor;
        SetPrimaryAxis(PrimaryAxis.ToString());
        SetAxisFromColour(DefaultColor);


        // Text that does not parse becomes 0. In ZeroTo255 mode the value is floored and divided
        // by 255, so "128.7" gives 128/255 ≈ 0.502. Only red changes; green, blue and alpha come
        // from the swatch.
        InputRed.GetComponent<InputField>().onEndEdit.AddListener((string call) =>
        {
            float r;
            if (!float.TryParse(InputRed.GetComponent<InputField>().text, out r))
            {
                r = 0f;
            }
            if (Mode == ScaleMode.ZeroTo255) r = Mathf.Floor(r) / 255;
            Color col = CurrentColour.GetComponent<Image>().color;
            Color newColor = new Color(r, col.g, col.b, col.a);
            SetAxisFromColour(newColor);
        });

        InputGreen.GetComponent<InputField>().onEndEdit.AddListener((string call) =>
        {
            float g;
            if (!float.TryParse(InputGreen.GetComponent<InputField>().text, out g))
            {
                g = 0f;
            }
            if (Mode == ScaleMode.ZeroTo255) g = Mathf.Floor(g) / 255;
            Color col = CurrentColour.GetComponent<Image>().color;
            Color newColor = new Color(col.r, g, col.b, col.a);
            SetAxisFromColour(newColor);
        });

        InputBlue.GetComponent<InputField>().onEndEdit.AddListener((string call) =>
        {
            float b;
            if (!float.TryParse(InputBlue.GetComponent<InputField>().text, out b))
            {
                b = 0f;
            }
            if (Mode == ScaleMode.ZeroTo255) b = Mathf.Floor(b) / 255;
            Color col = CurrentColour.GetComponent<Image>().color;
            Color newColor = new Color(col.r, col.g, b, col.a);
            SetAxisFromColour(newColor);
        });

        // Hue is replaced while the swatch's current saturation, value and alpha are kept by
        // converting the swatch to HSV and back. In ZeroTo255 mode hue also uses 255 as its full
        // scale, so "128" gives ≈ 0.502.
        InputHue.GetComponent<InputField>().onEndEdit.AddListener((string call) =>
        {
            float h;
            if (!float.TryParse(InputHue.GetComponent<InputField>().text, out h))
            {
                h = 0f;
            }
            if (Mode == ScaleMode.ZeroTo255) h = Mathf.Floor(h) / 255;
            Color col = CurrentColour.GetComponent<Image>().color;
            float hue, sat, val; Color.RGBToHSV(col, out hue, out sat, out val);
            hue = h;
            Color newColor = Color.HSVToRGB(hue, sat, val);
            newColor.a = col.a;
            SetAxisFromColour(newColor);
        });

        // Like the hue listener, but it replaces only saturation.
        InputSaturation.GetComponent<InputField>().onEndEdit.AddListener((string call) =>
        {
            float s;
            if (!float.TryParse(InputSaturation.GetComponent<InputField>().text, out s))
            {
                s = 0f;
            }
            if (Mode == ScaleMode.ZeroTo255) s = Mathf.Floor(s) / 255;
            Color col = CurrentColour.GetComponent<Image>().color;
            float hue, sat, val; Color.RGBToHSV(col, out hue, out sat, out val);
            sat = s;
            Color newColor = Color.HSVToRGB(hue, sat, val);
            newColor.a = col.a;
            SetAxisFromColour(newColor);
        });

        // Like the hue listener, but it replaces only value (brightness).
        InputValue.GetComponent<InputField>().onEndEdit.AddListener((string call) =>
        {
            float v;
            if (!float.TryParse(InputValue.GetComponent<InputField>().text, out v))
            {
                v = 0f;
            }
            if (Mode == ScaleMode.ZeroTo255) v = Mathf.Floor(v) / 255;
            Color col = CurrentColour.GetComponent<Image>().color;
            float hue, sat, val; Color.RGBToHSV(col, out hue, out sat, out val);
            val = v;
            Color newColor = Color.HSVToRGB(hue, sat, val);
            newColor.a = col.a;
            SetAxisFromColour(newColor);
        });

        // Accepts exactly six or eight characters in RRGGBB or RRGGBBAA form; any other length,
        // including a leading '#', or a non-hex character is ignored. Example:
        // "FF8000" gives (1, 0.502, 0, 1).
        InputHex.GetComponent<InputField>().onEndEdit.AddListener((string call) =>
        {
            string hex = InputHex.GetComponent<InputField>().text;
            Debug.Log(hex.Length);
            if (hex.Length != 6 && hex.Length != 8) return;
            if (!System.Text.RegularExpressions.Regex.IsMatch(hex, "^[0-9A-Fa-f]+$")) return;
            string r = hex.Substring(0, 2);
            string g = hex.Substring(2, 2);
            string b = hex.Substring(4, 2);
            string a = "FF";

            if (hex.Length == 8)
            {
                a = hex.Substring(6, 2);
            }

            int decR = int.Parse(r, System.Globalization.NumberStyles.HexNumber);
            int decG = int.Parse(g, System.Globalization.NumberStyles.HexNumber);
            int decB = int.Parse(b, System.Globalization.NumberStyles.HexNumber);
            int decA = 255;

            if (hex.Length == 8)
            {
                decA = int.Parse(a, System.Globalization.NumberStyles.HexNumber);
            }

            Color col = new Color(decR / 255f, decG / 255f, decB / 255f, decA / 255f);
            SetAxisFromColour(col);
        });

    }

    /// <summary>
    /// Reports the swatch colour; it does not hide the picker.
    /// </summary>
    public void okButton()
    {
        if (OnPickedColour != null)
        {
            OnPickedColour(CurrentColour.GetComponent<Image>().color);
        }
    }

    /// <summary>
    /// Calls the cancel callback if one is set; it does not hide the picker.
    /// </summary>
    public void cancelButton()
    {
        if (OnCancelPicker != null)
        {
            OnCancelPicker();
        }
    }

    /// <summary>
    /// Converts the pointer to the strip's local coordinates, passing a null camera as used for
    /// overlay canvases. It clamps y to [0, height], so local y 0 counts as the bottom end.
    /// Example: height 200 and cursor y 50 give axis1val1 0.25. The knob keeps its x.
    /// </summary>
    public void Axis1PointerMove(BaseEventData evt) {
        FindObjectOfType<UserGuide>().CloseChangeColor();
        PointerEventData pointerData = evt as PointerEventData;
        Vector2 localCursor;
        var rt = Axis1.GetComponent<RectTransform>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, pointerData.position, null, out localCursor);
        if (localCursor.y < 0) localCursor.y = 0;
        if (localCursor.y > rt.rect.height) localCursor.y = rt.rect.height;
        axis1val1 = localCursor.y / rt.rect.height;
        Axis1Knob.GetComponent<RectTransform>().localPosition = new Vector2(Axis1Knob.GetComponent<RectTransform>().localPosition.x, localCursor.y);
        UpdateColour();
    }

    /// <summary>
    /// Canvas.ForceUpdateCanvases makes the rect sizes current before they are read. Both
    /// coordinates are clamped to the panel, then divided by its size. Example: a 256×256 panel
    /// with cursor (64, 192) gives 0.25 and 0.75.
    /// </summary>
    public void Axis2PointerMove(BaseEventData evt) {
        FindObjectOfType<UserGuide>().CloseCircleSlider();
        Canvas.ForceUpdateCanvases();
        PointerEventData pointerData = evt as PointerEventData;
        Vector2 localCursor;
        var rt = Axis2.GetComponent<RectTransform>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, pointerData.position, null, out localCursor);
        if (localCursor.x < 0) localCursor.x = 0;
        if (localCursor.y < 0) localCursor.y = 0;                        
        if (localCursor.x > rt.rect.width) localCursor.x = rt.rect.width;
        if (localCursor.y > rt.rect.height) localCursor.y = rt.rect.height;
        Vector2 normals = new Vector2(localCursor.x / rt.rect.width, localCursor.y / rt.rect.height);
        axis2val1 = normals.x;
        axis2val2 = normals.y;
        Axis2Knob.GetComponent<RectTransform>().localPosition = localCursor;
        UpdateColour();

    }

    /// <summary>
    /// Clamps x to the strip width and stores x/width as alpha; the knob keeps its y.
    /// </summary>
    public void Axis3PointerMove(BaseEventData evt) {
        FindObjectOfType<UserGuide>().CloseChangeTranference();
        PointerEventData pointerData = evt as PointerEventData;
        Vector2 localCursor;
        var rt = Axis3.GetComponent<RectTransform>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, pointerData.position, null, out localCursor);
        if (localCursor.x < 0) localCursor.x = 0;
        if (localCursor.x > rt.rect.width) localCursor.x = rt.rect.width;
        axis3val1 = localCursor.x / rt.rect.width;
        Axis3Knob.GetComponent<RectTransform>().localPosition = new Vector2(localCursor.x, Axis3Knob.GetComponent<RectTransform>().localPosition.y);
        UpdateColour();
    }

    /// <summary>
    /// For R, G and B the fields are placed straight into the right channel slots. Example: with G
    /// primary, axis1val1 0.8, axis2val1 0.2 and axis2val2 0.4 give (0.2, 0.8, 0.4). For H, S and V
    /// the fields go through HSVToRGB, and alpha is set afterwards. Every case converts the result
    /// to HSV so all six text fields can be filled.
    /// </summary>
    public void UpdateColour() {

        Color col = new Color(1, 1, 1, 1);
        float h = 0f, s = 0f, v = 0f;

        switch (PrimaryAxis) {
            case Axis.R:
                col = new Color(axis1val1, axis2val1, axis2val2, axis3val1);
                Color.RGBToHSV(col, out h, out s, out v);
                UpdateColourSpaces(col.g, col.b, col.r);
                UpdateColourNumericValues(col.r, col.g, col.b, h, s, v);
                CurrentColour.GetComponent<Image>().color = col;
                break;
            case Axis.G:
                col = new Color(axis2val1, axis1val1, axis2val2, axis3val1);
                Color.RGBToHSV(col, out h, out s, out v);
                UpdateColourSpaces(col.r, col.b, col.g);
                UpdateColourNumericValues(col.r, col.g, col.b, h, s, v);
                CurrentColour.GetComponent<Image>().color = col;
                break;
            case Axis.B:
                col = new Color(axis2val1, axis2val2, axis1val1, axis3val1);
                Color.RGBToHSV(col, out h, out s, out v);
                UpdateColourSpaces(col.r, col.g, col.b);
                UpdateColourNumericValues(col.r, col.g, col.b, h, s, v);
                CurrentColour.GetComponent<Image>().color = col;
                break;
            case Axis.H:
                col = Color.HSVToRGB(axis1val1, axis2val1, axis2val2);
                Color.RGBToHSV(col, out h, out s, out v);
                UpdateColourSpaces(axis2val1, axis2val2, axis1val1);
                UpdateColourNumericValues(col.r, col.g, col.b, h, s, v);
                col.a = axis3val1;
                CurrentColour.GetComponent<Image>().color = col;
                break;
            case Axis.S:
                col = Color.HSVToRGB(axis2val1, axis1val1, axis2val2);
                Color.RGBToHSV(col, out h, out s, out v);
                UpdateColourSpaces(axis2val1, axis2val2, axis1val1);
                UpdateColourNumericValues(col.r, col.g, col.b, h, s, v);
                col.a = axis3val1;
                CurrentColour.GetComponent<Image>().color = col;
                break;
            case Axis.V:
                col = Color.HSVToRGB(axis2val1, axis2val2, axis1val1);
                Color.RGBToHSV(col, out h, out s, out v);
                UpdateColourSpaces(axis2val1, axis2val2, axis1val1);
                UpdateColourNumericValues(col.r, col.g, col.b, h, s, v);
                col.a = axis3val1;
                CurrentColour.GetComponent<Image>().color = col;
                break;
        }

    }

    /// <summary>
    /// Feeds the panel shaders the channel values they hold fixed. The strip gets the two panel
    /// values, and the panel gets the primary value.
    /// </summary>
    public void UpdateColourSpaces(float other1, float other2, float main) {
        Axis1.GetComponent<Image>().material.SetFloat("_OtherAxis1", other1);
        Axis1.GetComponent<Image>().material.SetFloat("_OtherAxis2", other2);
        Axis2.GetComponent<Image>().material.SetFloat("_OtherAxis", main);
    }

    /// <summary>
    /// When Mode is ZeroToOne each field gets a four-decimal fraction. Otherwise it gets
    /// floor(x*255), so 0.5 becomes 127. Alpha always comes from axis3val1, not from the arguments.
    /// </summary>
    public void UpdateColourNumericValues(float r, float g, float b, float h, float s, float v) {
        if (Mode == ScaleMode.ZeroToOne) {
            InputRed.GetComponent<InputField>().text = r.ToString("F4");
            InputGreen.GetComponent<InputField>().text = g.ToString("F4");
            InputBlue.GetComponent<InputField>().text = b.ToString("F4");
            InputHue.GetComponent<InputField>().text = h.ToString("F4");
            InputSaturation.GetComponent<InputField>().text = s.ToString("F4");
            InputValue.GetComponent<InputField>().text = v.ToString("F4");
            InputAlpha.GetComponent<InputField>().text = axis3val1.ToString("F4");
        } else {
            InputRed.GetComponent<InputField>().text = Mathf.Floor(r * 255).ToString();
            InputGreen.GetComponent<InputField>().text = Mathf.Floor(g * 255).ToString();
            InputBlue.GetComponent<InputField>().text = Mathf.Floor(b * 255).ToString();
            InputHue.GetComponent<InputField>().text = Mathf.Floor(h * 255).ToString();
            InputSaturation.GetComponent<InputField>().text = Mathf.Floor(s * 255).ToString();
            InputValue.GetComponent<InputField>().text = Mathf.Floor(v * 255).ToString();
            InputAlpha.GetComponent<InputField>().text = Mathf.Floor(axis3val1 * 255).ToString();
        }
        if (ShowAlpha) {
            InputHex.GetComponent<InputField>().text = ColourHelper.ToRGBHex(new Color(r, g, b, axis3val1));
        } else {
            InputHex.GetComponent<InputField>().text = ColourHelper.ToRGBHex(new Color(r, g, b));
        }
    }

    /// <summary>
    /// Takes a string so UI buttons can pass a letter. Unknown letters fall back to R through
    /// AxisStringToEnum. Each call creates fresh Material instances for both panels.
    /// </summary>
    public void SetPrimaryAxis(string AxisString) {
        switch (AxisStringToEnum(AxisString)) {
            case Axis.R:
                Axis1.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceR"));
                Axis2.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceGB"));
                PrimaryAxis = Axis.R;
                break;
            case Axis.G:
                Axis1.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceG"));
                Axis2.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceRB"));
                PrimaryAxis = Axis.G;
                break;
            case Axis.B:
                Axis1.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceB"));
                Axis2.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceRG"));
                PrimaryAxis = Axis.B;
                break;
            case Axis.H:
                Axis1.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceH"));
                Axis2.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceSV"));
                PrimaryAxis = Axis.H;
                break;
            case Axis.S:
                Axis1.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceS"));
                Axis2.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceHV"));
                PrimaryAxis = Axis.S;
                break;
            case Axis.V:
                Axis1.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceV"));
                Axis2.GetComponent<Image>().material = new Material(Shader.Find("Unlit/ColorSpaceHS"));
                PrimaryAxis = Axis.V;
                break;
        }
        // Re-derives the axis fields from the swatch so the colour stays the same while the knobs
        // move to the new layout.
        SetAxisFromColour(CurrentColour.GetComponent<Image>().color);
        UpdateColour();
    }

    /// <summary>
    /// Forces a canvas layout first so rect sizes are valid, for example right after the picker is
    /// activated. Each channel is placed at value × panel size. Example: with H primary, pure red
    /// (1,0,0) gives h 0, s 1, v 1, so the strip knob sits at the bottom and the panel knob at the
    /// top-right corner.
    /// </summary>
    public void SetAxisFromColour(Color col) {

        Canvas.ForceUpdateCanvases();
        float axis1_max = Axis1.GetComponent<RectTransform>().rect.height;
        float axis2_max_x = Axis2.GetComponent<RectTransform>().rect.width;
        float axis2_max_y = Axis2.GetComponent<RectTransform>().rect.height;
        float axis3_max = Axis3.GetComponent<RectTransform>().rect.width;
        Vector3 axis1_knob_pos = Axis1Knob.GetComponent<RectTransform>().localPosition;
        Vector3 axis3_knob_pos = Axis3Knob.GetComponent<RectTransform>().localPosition;
        float h = 0, s = 0, v = 0;

        switch (PrimaryAxis) {

            case Axis.R:
                Axis1Knob.GetComponent<RectTransform>().localPosition = new Vector3(axis1_knob_pos.x, col.r * axis1_max, axis1_knob_pos.z);
                Axis2Knob.GetComponent<RectTransform>().localPosition = new Vector3(col.g * axis2_max_x, col.b * axis2_max_y, 0);
                axis1val1 = col.r;
                axis2val1 = col.g;
                axis2val2 = col.b;
                break;
            case Axis.G:
                Axis1Knob.GetComponent<RectTransform>().localPosition = new Vector3(axis1_knob_pos.x, col.g * axis1_max, axis1_knob_pos.z);
                Axis2Knob.GetComponent<RectTransform>().localPosition = new Vector3(col.r * axis2_max_x, col.b * axis2_max_y, 0);
                axis1val1 = col.g;
                axis2val1 = col.r;
                axis2val2 = col.b;
                break;
            case Axis.B:
                Axis1Knob.GetComponent<RectTransform>().localPosition = new Vector3(axis1_knob_pos.x, col.b * axis1_max, axis1_knob_pos.z);
                Axis2Knob.GetComponent<RectTransform>().localPosition = new Vector3(col.r * axis2_max_x, col.g * axis2_max_y, 0);
                axis1val1 = col.b;
                axis2val1 = col.r;
                axis2val2 = col.g;
                break;
            case Axis.H:
                Color.RGBToHSV(col, out h, out s, out v);
                Axis1Knob.GetComponent<RectTransform>().localPosition = new Vector3(axis1_knob_pos.x, h * axis1_max, axis1_knob_pos.z);
                Axis2Knob.GetComponent<RectTransform>().localPosition = new Vector3(s * axis2_max_x, v * axis2_max_y, 0);
                axis1val1 = h;
                axis2val1 = s;
                axis2val2 = v;
                break;
            case Axis.S:
                Color.RGBToHSV(col, out h, out s, out v);
                Axis1Knob.GetComponent<RectTransform>().localPosition = new Vector3(axis1_knob_pos.x, s * axis1_max, axis1_knob_pos.z);
                Axis2Knob.GetComponent<RectTransform>().localPosition = new Vector3(h * axis2_max_x, v * axis2_max_y, 0);
                axis1val1 = s;
                axis2val1 = h;
                axis2val2 = v;
                break;
            case Axis.V:
                Color.RGBToHSV(col, out h, out s, out v);
                Axis1Knob.GetComponent<RectTransform>().localPosition = new Vector3(axis1_knob_pos.x, v * axis1_max, axis1_knob_pos.z);
                Axis2Knob.GetComponent<RectTransform>().localPosition = new Vector3(h * axis2_max_x, s * axis2_max_y, 0);
                axis1val1 = v;
                axis2val1 = h;
                axis2val2 = s;
                break;
        }

        // The alpha knob and axis3val1 both take the colour's alpha.
        Axis3Knob.GetComponent<RectTransform>().localPosition = new Vector3(col.a * axis3_max, axis3_knob_pos.y, axis1_knob_pos.z);
        axis3val1 = col.a;
        UpdateColour();

    }

    /// <summary>
    /// Matching is exact and case-sensitive; any other string, including null, gives R.
    /// </summary>
    public Axis AxisStringToEnum(string name) {
        switch (name) {
            case "R":
                return Axis.R;
            case "G":
                return Axis.G;
            case "B":
                return Axis.B;
            case "H":
                return Axis.H;
            case "S":
                return Axis.S;
            case "V":
                return Axis.V;
        }
        return Axis.R;
    }

    /// <summary>
    /// Toggles between the two scales; SetMode rewrites the text fields in the new format.
    /// </summary>
    public void SwitchMode() {
        if (Mode == ScaleMode.ZeroTo255) {
            SetMode(ScaleMode.ZeroToOne);
        } else {
            SetMode(ScaleMode.ZeroTo255);
        }
    }

    public void SetMode(ScaleMode mode) {
        this.Mode = mode;
        if (Mode == ScaleMode.ZeroTo255) {
            ModeText.GetComponent<Text>().text = "0 - 255";
        } else {
            ModeText.GetComponent<Text>().text = "0 - 1";
        }
        UpdateColour();
    }


    /// <summary>
    /// Shows the picker reset to DefaultColor and keeps any callbacks already assigned.
    /// </summary>
    public void PickColor() {
        gameObject.SetActive(true);
        SetAxisFromColour(DefaultColor);
    }

    /// <summary>
    /// Replaces the pick callback but leaves any earlier cancel callback in place.
    /// </summary>
    public void PickColor(OnPickedColourDelegate onPick)
    {
        gameObject.SetActive(true);
        OnPickedColour = onPick;
        SetAxisFromColour(DefaultColor);
    }

    public void PickColor(OnPickedColourDelegate onPick, OnCancelPickerDelegate onCancel)
    {
        gameObject.SetActive(true);
        OnPickedColour = onPick;
        OnCancelPicker = onCancel;
        SetAxisFromColour(DefaultColor);
    }

    /// <summary>
    /// Only deactivates the picker; it calls neither callback.
    /// </summary>
    public void HidePicker() {
        FindObjectOfType<UserGuide>().ColorPalette(false);
        gameObject.SetActive(false);
    }

    #endregion



}
