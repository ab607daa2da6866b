/*
 * Drives a touch panel that resizes and rotates one selected room object. GetDetails binds the
 * object, reads its BoxCollider size and current transform, and loads four sliders whose values
 * are a tenth of the object's dimensions. Slider changes reach ResizeLength, ResizeWidth,
 * ResizeHeight or RotateObject, which push one undo entry per touch gesture and rewrite localScale
 * or rotation; in proportional mode all three size sliders move together by stored ratios. Update
 * ends a gesture when the touch lifts, Ok keeps the changes, and Cancel or ResetObject restore the
 * state captured by GetDetails.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ResizeLength, ResizeWidth, ResizeHeight, RotateObject, SetObjectSliderValues and
/// DisplayDimension do nothing while roomObject is null, but the plus and minus handlers,
/// EnableSlider, ResetObject and Cancel read roomObject or objectProperties directly, so GetDetails
/// must run before any of them.
/// </summary>
public class TransformObject : MonoBehaviour
{
    private GameObject roomObject;
    private ObjectProperties objectProperties;
    /// <summary>
    /// Scale and rotation captured in GetDetails; Cancel and ResetObject put the object back to
    /// these.
    /// </summary>
    private Vector3 initialScale;
    /// <summary>
    /// Local size of the object's BoxCollider, read once in GetDetails. Multiplying it by
    /// localScale on the same axis gives the dimensions the sliders show. Dividing a slider value
    /// times 10 by it turns the value back into a scale.
    /// </summary>
    private Vector3 boxColiderSize;
    private Quaternion initialAngle;
    private bool initialSaved, initialCapture;//The design's saved state when the panel took this object.
    /// <summary>
    /// True between gestures. The first resize or rotate call of a gesture pushes one undo entry
    /// and clears this flag. Later calls during the same drag push nothing until Update sees the
    /// touch end and sets it again, so one drag is one undo step.
    /// </summary>
    private bool valueChange = true;
    /// <summary>
    /// Number of undo entries pushed since GetDetails. Cancel asks UndoActions to remove that many,
    /// Ok clears it so they remain, and ReduceCountValue lowers it by one.
    /// </summary>
    [HideInInspector] public int changeCount;
    /// <summary>
    /// Cleared around every slider value written by code. Any resize or rotate call that runs while
    /// it is false returns at once, so those writes neither push undo entries nor start another
    /// proportional resize.
    /// </summary>
    private bool sliderValueChange = true;
    /// <summary>
    /// True in proportional mode, set by SetAspectRatioChange: a change to one size slider scales
    /// the other two by the stored ratios. False after SetCustomChange, where each axis changes
    /// alone.
    /// </summary>
    private bool aspectRatioChange;

    //Transform Panel
    public GameObject objectTransformPanel;
    /// <summary>
    /// Shown again by Ok and Cancel when the transform panel closes.
    /// </summary>
    public GameObject objectController;
    /// <summary>
    /// Exactly one of these is active at a time: SetCustomChange shows aspectRatioChangeButton, and
    /// SetAspectRatioChange shows customChangeButton.
    /// </summary>
    public GameObject customChangeButton, aspectRatioChangeButton;
    public Button resetButton;
    public Button length, width, height, rotate;
    public GameObject lengthSliderPanel, widthSliderPanel, heightSliderPanel, rotateSliderPanel;
    public Slider lengthSlider, widthSlider, heightSlider, rotateSlider;
    public Button lengthIncrease, lengthDecrease, widthIncrease, widthDecrease, heightIncrease, heightDecrease;
    public Button rotateIncrease, rotateDecrease;
    public Text lengthText, widthText, heightText, rotationText;
    /// <summary>
    /// Length/width, length/height and width/height of the object when SetObjectSliderValues last
    /// ran. For example, length 2, width 1 and height 0.5 give 2, 4 and 2.
    /// </summary>
    float lwRatio, lhRatio, whRatio;
    float newLength, newWidth, newHeight;
    /// <summary>
    /// Last size values the proportional code accepted. When a move is refused, the moved slider is
    /// written back to its stored value.
    /// </summary>
    float lengthSliderValue, widthSliderValue, heightSliderValue;
    /// <summary>
    /// Per-call flags in the proportional branch that say whether the moved slider's new value is
    /// accepted.
    /// </summary>
    private bool lengthChange = true, widthChange = true, heightChange = true;

    // Update is called once per frame
    void Update()
    {
        // Only a single touch counts. With no touch, or with two or more, neither the gesture end
        // nor the button refresh runs.
        if (Input.touchCount > 0)
        {
            if (Input.touchCount == 1)
            {
                if (objectTransformPanel.activeSelf)
                {
                    // A lifted touch after any resize or rotate ends the gesture. The next change
                    // pushes a fresh undo entry, the design is flagged as neither saved nor
                    // captured, and Reset becomes available.
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        if (!valueChange)
                        {
                            valueChange = true;
                            FindObjectOfType<SaveDesign>().isSaved = false;
                            FindObjectOfType<SaveDesign>().isCapture = false;
                            if (!resetButton.interactable)
                            {
                                resetButton.interactable = true;
                            }
                        }
                    }
                    // Runs on every frame the single touch is present, not only on release, so the
                    // plus and minus buttons follow the sliders during a drag.
                    HideMinusPlusIcon();
                }
            }
        }
    }
    /// <summary>
    /// Binds the panel to an object, which must carry a BoxCollider. The collider size is read
    /// before SetObjectSliderValues because that method multiplies by it. The panel always opens in
    /// per-axis mode. The scale, rotation and SaveDesign flags captured here are what Cancel and
    /// ResetObject restore.
    /// </summary>
    public void GetDetails(GameObject roomObj, ObjectProperties objProperty)
    {
        roomObject = roomObj;
        objectProperties = objProperty;
        boxColiderSize = roomObject.GetComponent<BoxCollider>().size;
        SetObjectSliderValues();
        //setting up the custom change button
        SetCustomChange();
        DisplayDimension();
        // A new session starts with no undo entries of its own, so Cancel removes nothing pushed
        // while an earlier object was being edited.
        changeCount = 0;

        initialScale = roomObj.transform.localScale;
        initialAngle = roomObj.transform.rotation;
        initialSaved = FindObjectOfType<SaveDesign>().isSaved;
        initialCapture = FindObjectOfType<SaveDesign>().isCapture;
        resetButton.interactable = false;

        // Wall-fitted objects keep their width and rotation, so those two tabs are locked.
        // EnableSlider follows the same rule when it re-enables tabs.
        if (objProperty.autoFitWithWall)
        {
            width.interactable = false;
            rotate.interactable = false;
        }
        else
        {
            width.interactable = true;
            rotate.interactable = true;
        }
    }

    /// <summary>
    /// Sets slider ranges from the room size. Length and width share a maximum of the larger of
    /// roomDim.x and roomDim.y, plus 2. Height is capped at roomDim.z, and rotation runs from 0 to
    /// 359 degrees. For a room of (4, 3, 2.5), the caps are 6, 6 and 2.5.
    /// </summary>
    public void SliderSetting(Vector3 roomDim)
    {
        float maxValue = (roomDim.x > roomDim.y) ? roomDim.x + 2f : roomDim.y + 2f;

        lengthSlider.minValue = 0.01f;
        widthSlider.minValue = 0.01f;
        heightSlider.minValue = 0.02f;
        rotateSlider.minValue = 0f;

        lengthSlider.maxValue = maxValue;
        widthSlider.maxValue = maxValue;
        heightSlider.maxValue = roomDim.z;
        rotateSlider.maxValue = 359;
    }

    //Transform Panel
    public void SetObjectSliderValues()
    {
        // Reads each dimension as localScale times collider size on the same axis: length uses y,
        // width uses x and height uses z. It then refreshes the proportional ratios and writes the
        // sliders with sliderValueChange cleared, so no resize runs.
        if (roomObject != null)
        {
            float length, width, height;

            length = roomObject.transform.localScale.y * boxColiderSize.y;
            width = roomObject.transform.localScale.x * boxColiderSize.x;
            height = roomObject.transform.localScale.z * boxColiderSize.z;

            lwRatio = length / width;
            lhRatio = length / height;
            whRatio = width / height;

            sliderValueChange = false;

            // A slider value is the dimension divided by 10 and rounded to two places. A length of
            // 2.345 gives Round(23.45) = 23, then 0.23. The resize methods invert this with value
            // * 10 / collider size, so 0.23 maps back to a length of 2.3.
            lengthSlider.value = Mathf.Round(length * 10 ) / 100;
            widthSlider.value = Mathf.Round(width * 10 ) / 100;
            heightSlider.value = Mathf.Round(height * 10 ) / 100;
            // The rotation slider is loaded from the y Euler angle, rounded to a whole degree.
            rotateSlider.value = Mathf.Round(roomObject.transform.eulerAngles.y);

            sliderValueChange = true;
        }
    }
    /// <summary>
    /// Switches to per-axis mode and swaps which mode button is visible.
    /// </summary>
    public void SetCustomChange() //disable aspect ratio change
    {
        aspectRatioChange = false;
        customChangeButton.SetActive(false);
        aspectRatioChangeButton.SetActive(true);
    }
    /// <summary>
    /// Switches to proportional mode. SetObjectSliderValues runs here so the ratios match the
    /// object's current shape, not its shape when the panel opened.
    /// </summary>
    public void SetAspectRatioChange() //enable aspect ratio change
    {
        FindObjectOfType<UserGuide>().CloseTransformMode();
        aspectRatioChange = true;
        SetObjectSliderValues();
        customChangeButton.SetActive(true);
        aspectRatioChangeButton.SetActive(false);
    }
    /// <summary>
    /// Shows one slider panel by name: length, width, height or rotate. All panels are hidden and
    /// the tabs re-enabled first, then the chosen tab is made non-interactable to mark it as open.
    /// Any other string leaves every panel hidden. Width and rotate tabs are re-enabled only for
    /// objects not fitted to a wall.
    /// </summary>
    public void EnableSlider(string sliderPanel)
    {
        FindObjectOfType<UserGuide>().CloseSelectSlider();
        lengthSliderPanel.SetActive(false);
        widthSliderPanel.SetActive(false);
        heightSliderPanel.SetActive(false);
        rotateSliderPanel.SetActive(false);
        length.interactable = true;
        height.interactable = true;
        if (!objectProperties.autoFitWithWall)
        {
            width.interactable = true;
            rotate.interactable = true;
        }
       
        switch (sliderPanel)
        {
            case "length":
                lengthSliderPanel.SetActive(true);
                length.interactable = false;
                break;
            case "width":
                widthSliderPanel.SetActive(true);
                width.interactable = false;
                break;
            case "height":
                heightSliderPanel.SetActive(true);
                height.interactable = false;
                break;
            case "rotate":
                rotateSliderPanel.SetActive(true);
                rotate.interactable = false;
                break;
            
            default: break;
        }
    }
    /// <summary>
    /// Writes the same tenth-of-dimension values the sliders use, plus the whole-degree y angle,
    /// into the labels. Plain ToString uses the current culture, so the decimal separator here
    /// follows the device settings, unlike the invariant-culture undo strings.
    /// </summary>
    public void DisplayDimension()
    {
        if(roomObject != null)
        {
            float length, width, height, rotation;

            length = Mathf.Round(roomObject.transform.localScale.y * boxColiderSize.y * 10) / 100;
            width = Mathf.Round(roomObject.transform.localScale.x * boxColiderSize.x * 10) / 100;
            height = Mathf.Round(roomObject.transform.localScale.z * boxColiderSize.z * 10) / 100;
            rotation = Mathf.Round(roomObject.transform.eulerAngles.y);
            lengthText.text = length.ToString();
            widthText.text = width.ToString();
            heightText.text = height.ToString();
            rotationText.text = rotation.ToString();
        }
    }
    /// <summary>
    /// Handles a length slider change, returning at once with no object or while code is writing
    /// sliders. Per-axis mode changes only the y scale. Proportional mode accepts, clamps or
    /// refuses the value, then rewrites all three axes and sliders. Wall-fitted objects are
    /// refitted afterwards.
    /// </summary>
    public void ResizeLength()
    {
        if (roomObject != null)
        {
            if(sliderValueChange == true)
            {              
                if (valueChange)
                {
                    // Undo record for a scale change: name, autoFitWithWall, then the x, y and z
                    // scale, comma separated. Scales use the invariant culture, so they are
                    // written with a dot as the decimal point on any device.
                    string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
                    FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
                    changeCount++;
                }
                // Cleared after the first call of the gesture, so later calls in the same drag
                // skip the undo entry.
                valueChange = false;
                if (aspectRatioChange == true)
                {
                    lengthChange = false;
                    // When both other sliders sit strictly inside their ranges, the new length is
                    // accepted as is.
                    if(widthSlider.value > widthSlider.minValue && widthSlider.value < widthSlider.maxValue
                        && heightSlider.value > heightSlider.minValue && heightSlider.value < heightSlider.maxValue)
                    {
                        lengthSliderValue = lengthSlider.value;
                        lengthChange = true;
                    }
                    else
                    {
                        // Otherwise another slider is at a limit. With one at its minimum, only an
                        // increase in length is accepted, since a decrease would push that slider
                        // lower. With one at its maximum, only a decrease is accepted. A value
                        // failing both tests leaves lengthChange false, and the slider is snapped
                        // back to lengthSliderValue.
                        if (widthSlider.value == widthSlider.minValue || heightSlider.value == heightSlider.minValue)
                        {
                            if (lengthSlider.value > lengthSliderValue)
                            {
                                lengthSliderValue = lengthSlider.value;
                                lengthChange = true;
                            }
                        }
                        if (widthSlider.value == widthSlider.maxValue || heightSlider.value == heightSlider.maxValue)
                        {
                            if (lengthSlider.value < lengthSliderValue)
                            {
                                lengthSliderValue = lengthSlider.value;
                                lengthChange = true;
                            }
                        }
                    }
                    
                    if (lengthChange)
                    {
                        // The other sides follow from the stored ratios. With lwRatio 2 and
                        // lhRatio 4, a length of 0.4 gives width 0.2 and height 0.1.
                        widthSliderValue = lengthSliderValue / lwRatio;
                        heightSliderValue = lengthSliderValue / lhRatio;

                        // A derived side that leaves its range is pinned to the limit, and the
                        // other two are recomputed from it; width is checked before height. With
                        // ratios 2, 4 and 2, length 0.04 gives height 0.01, below the 0.02
                        // minimum. Height then becomes 0.02, length 0.08 and width 0.04.
                        if (widthSliderValue < widthSlider.minValue)
                        {
                            widthSliderValue = widthSlider.minValue;
                            lengthSliderValue = widthSliderValue * lwRatio;
                            heightSliderValue = widthSliderValue / whRatio;
                        }
                        else if (widthSliderValue > widthSlider.maxValue)
                        {
                            widthSliderValue = widthSlider.maxValue;
                            lengthSliderValue = widthSliderValue * lwRatio;
                            heightSliderValue = widthSliderValue / whRatio;
                        }
                        if (heightSliderValue < heightSlider.minValue)
                        {
                            heightSliderValue = heightSlider.minValue;
                            lengthSliderValue = heightSliderValue * lhRatio;
                            widthSliderValue = heightSliderValue * whRatio;
                        }
                        else if (heightSliderValue > heightSlider.maxValue)
                        {
                            heightSliderValue = heightSlider.maxValue;
                            lengthSliderValue = heightSliderValue * lhRatio;
                            widthSliderValue = heightSliderValue * whRatio;
                        }
                        // Wall-fitted objects keep their current x scale. Only widthSliderValue
                        // receives the computed width.
                        if (objectProperties.autoFitWithWall)
                        {
                            newWidth = roomObject.transform.localScale.x; //width of Ac remain same
                        }
                        else
                        {
                            newWidth = widthSliderValue * 10f / boxColiderSize.x;
                        }
                        newHeight = heightSliderValue * 10f / boxColiderSize.z;
                        // Slider units go back to scale as value * 10 / collider size on the
                        // matching axis, with length on y and height on z.
                        roomObject.transform.localScale = new Vector3(newWidth, lengthSliderValue * 10f / boxColiderSize.y, newHeight);
                        // Sliders are written with sliderValueChange cleared, so these writes do
                        // not start another round of resizing.
                        sliderValueChange = false;
                        lengthSlider.value = lengthSliderValue;
                        widthSlider.value = widthSliderValue;
                        heightSlider.value = heightSliderValue;
                        sliderValueChange = true;
                    }
                    else
                    {
                        // On a refused move, the length slider is put back to the last accepted
                        // value and the object is left unchanged.
                        sliderValueChange = false;
                        lengthSlider.value = lengthSliderValue;
                        sliderValueChange = true;
                    }
                }
                else
                {
                    // In per-axis mode only the y scale changes; x and z are kept.
                    roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x, lengthSlider.value * 10f / boxColiderSize.y, roomObject.transform.localScale.z);
                }
                DisplayDimension();

                // Wall-fitted objects are refitted after each length change, in this order:
                // ResizeBrush on the object, FitToWall, then CutCube.
                if (objectProperties.autoFitWithWall)
                {
                    FindObjectOfType<CuttingMesh>().ResizeBrush(roomObject);
                    FindObjectOfType<ObjectsAutoFit>().FitToWall();
                    FindObjectOfType<CuttingMesh>().CutCube();
                }
            }
        }
    }
    /// <summary>
    /// Plus button: pushes its own undo entry with the current scale, then steps the slider by
    /// 0.01, which is 0.1 in real length. The step is skipped at the maximum, and the slider's own
    /// range clamps the result.
    /// </summary>
    public void increaseLength()
    {
        if (lengthSlider.value < lengthSlider.maxValue)
        {
            string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
            changeCount++;
            lengthSlider.value += 0.01f;
        }
    }
    /// <summary>
    /// Minus button: skipped at the minimum; otherwise it pushes an undo entry and steps the slider
    /// down by 0.01.
    /// </summary>
    public void decreaseLength()
    {
        if (lengthSlider.value > lengthSlider.minValue)
        {
            string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
            changeCount++;
            lengthSlider.value -= 0.01f;
        }
    }
    /// <summary>
    /// Width counterpart of ResizeLength. Per-axis mode changes only the x scale. Proportional mode
    /// derives length as width * lwRatio and height as width / whRatio, then clamps length before
    /// height. It does not keep the x scale for wall-fitted objects and runs no wall refit; the
    /// width tab is locked for those objects in GetDetails and EnableSlider.
    /// </summary>
    public void ResizeWidth()
    {
        if (roomObject != null)
        {
            if (sliderValueChange == true)
            {
                if (valueChange)
                {
                    string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
                    FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
                    changeCount++;
                }
                valueChange = false;
                if (aspectRatioChange == true)
                {
                    widthChange = false;
                    // Same acceptance rule as for length, with length and height as the other two
                    // sliders.
                    if (lengthSlider.value > lengthSlider.minValue && lengthSlider.value < lengthSlider.maxValue
                        && heightSlider.value > heightSlider.minValue && heightSlider.value < heightSlider.maxValue)
                    {
                        widthSliderValue = widthSlider.value;
                        widthChange = true;
                    }
                    else
                    {
                        if (lengthSlider.value == lengthSlider.minValue || heightSlider.value == heightSlider.minValue)
                        {
                            if (widthSlider.value > widthSliderValue)
                            {
                                widthSliderValue = widthSlider.value;
                                widthChange = true;
                            }
                        }
                        if (lengthSlider.value == lengthSlider.maxValue || heightSlider.value == heightSlider.maxValue)
                        {
                            if (widthSlider.value < widthSliderValue)
                            {
                                widthSliderValue = widthSlider.value;
                                widthChange = true;
                            }
                        }
                    }

                    if (widthChange)
                    {
                        // With lwRatio 2 and whRatio 2, a width of 0.2 gives length 0.4 and height
                        // 0.1.
                        lengthSliderValue = widthSliderValue * lwRatio;
                        heightSliderValue = widthSliderValue / whRatio;

                        // The length clamp recomputes width and height from length. The height
                        // clamp that follows may then move length and width again.
                        if (lengthSliderValue < lengthSlider.minValue)
                        {
                            lengthSliderValue = lengthSlider.minValue;
                            widthSliderValue = lengthSliderValue / lwRatio;
                            heightSliderValue = lengthSliderValue / lhRatio;
                        }
                        else if (lengthSliderValue > lengthSlider.maxValue)
                        {
                            lengthSliderValue = lengthSlider.maxValue;
                            widthSliderValue = lengthSliderValue / lwRatio;
                            heightSliderValue = lengthSliderValue / lhRatio;
                        }

                        if (heightSliderValue < heightSlider.minValue)
                        {
                            heightSliderValue = heightSlider.minValue;
                            lengthSliderValue = heightSliderValue * lhRatio;
                            widthSliderValue = heightSliderValue * whRatio;
                        }
                        else if (heightSliderValue > heightSlider.maxValue)
                        {
                            heightSliderValue = heightSlider.maxValue;
                            lengthSliderValue = heightSliderValue * lhRatio;
                            widthSliderValue = heightSliderValue * whRatio;
                        }
                        newLength = lengthSliderValue * 10f / boxColiderSize.y;
                        newHeight = heightSliderValue * 10f / boxColiderSize.z;
                        roomObject.transform.localScale = new Vector3(widthSliderValue * 10f / boxColiderSize.x, newLength, newHeight);
                        sliderValueChange = false;
                        lengthSlider.value = lengthSliderValue;
                        widthSlider.value = widthSliderValue;
                        heightSlider.value = heightSliderValue;
                        sliderValueChange = true;
                    }
                    else
                    {
                        sliderValueChange = false;
                        widthSlider.value = widthSliderValue;
                        sliderValueChange = true;
                    }
                }
                else
                {
                    // In per-axis mode only the x scale changes.
                    roomObject.transform.localScale = new Vector3(widthSlider.value * 10f / boxColiderSize.x, roomObject.transform.localScale.y, roomObject.transform.localScale.z);
                }

                DisplayDimension();
            }
        }
    }
    /// <summary>
    /// Plus button for width: pushes an undo entry and steps 0.01 unless the slider is already at
    /// its maximum.
    /// </summary>
    public void increaseWidth()
    {
        if (widthSlider.value < widthSlider.maxValue)
        {
            string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
            changeCount++;
            widthSlider.value += 0.01f;
        }
    }
    /// <summary>
    /// Minus button for width: pushes an undo entry and steps down 0.01 unless the slider is
    /// already at its minimum.
    /// </summary>
    public void decreaseWidth()
    {
        if (widthSlider.value > widthSlider.minValue)
        {
            string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
            changeCount++;
            widthSlider.value -= 0.01f;
        }
    }
    /// <summary>
    /// Height counterpart of ResizeLength. Per-axis mode changes only the z scale. Proportional
    /// mode derives length as height * lhRatio and width as height * whRatio, clamping length
    /// before width. Wall-fitted objects keep their x scale and are refitted afterwards, as in
    /// ResizeLength.
    /// </summary>
    public void ResizeHeight()
    {
        if (roomObject != null)
        {
            if (sliderValueChange == true)
            {
                
                if (valueChange)
                {
                    string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
                    FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
                    changeCount++;
                }
                valueChange = false;
                if (aspectRatioChange == true)
                {
                    heightChange = false;
                    // Acceptance rule with length and width as the other two sliders.
                    if (widthSlider.value > widthSlider.minValue && widthSlider.value < widthSlider.maxValue
                        && lengthSlider.value > lengthSlider.minValue && lengthSlider.value < lengthSlider.maxValue)
                    {
                        heightSliderValue = heightSlider.value;
                        heightChange = true;
                    }
                    else
                    {
                        if (lengthSlider.value == lengthSlider.minValue || widthSlider.value == widthSlider.minValue)
                        {
                            if (heightSlider.value > heightSliderValue)
                            {
                                heightSliderValue = heightSlider.value;
                                heightChange = true;
                            }
                        }
                        if (lengthSlider.value == lengthSlider.maxValue || widthSlider.value == widthSlider.maxValue)
                        {
                            if (heightSlider.value < heightSliderValue)
                            {
                                heightSliderValue = heightSlider.value;
                                heightChange = true;
                            }
                        }
                    }

                    if (heightChange)
                    {
                        // With lhRatio 4 and whRatio 2, a height of 0.1 gives length 0.4 and width
                        // 0.2.
                        lengthSliderValue = heightSliderValue * lhRatio;
                        widthSliderValue = heightSliderValue * whRatio;

                        if (lengthSliderValue < lengthSlider.minValue)
                        {
                            lengthSliderValue = lengthSlider.minValue;
                            widthSliderValue = lengthSliderValue / lwRatio;
                            heightSliderValue = lengthSliderValue / lhRatio;
                        }
                        else if (lengthSliderValue > lengthSlider.maxValue)
                        {
                            lengthSliderValue = lengthSlider.maxValue;
                            widthSliderValue = lengthSliderValue / lwRatio;
                            heightSliderValue = lengthSliderValue / lhRatio;
                        }

                        if (widthSliderValue < widthSlider.minValue)
                        {
                            widthSliderValue = widthSlider.minValue;
                            lengthSliderValue = widthSliderValue * lwRatio;
                            heightSliderValue = widthSliderValue / whRatio;
                        }
                        else if (widthSliderValue > widthSlider.maxValue)
                        {
                            widthSliderValue = widthSlider.maxValue;
                            lengthSliderValue = widthSliderValue * lwRatio;
                            heightSliderValue = widthSliderValue / whRatio;
                        }
                        newLength = lengthSliderValue * 10f / boxColiderSize.y;                        
                        if (objectProperties.autoFitWithWall)
                        {
                            newWidth = roomObject.transform.localScale.x; //width of Ac remain same
                        }
                        else
                        {
                            newWidth = widthSliderValue * 10f / boxColiderSize.x;
                        }
                        roomObject.transform.localScale = new Vector3(newWidth, newLength, heightSliderValue * 10f / boxColiderSize.z);
                        sliderValueChange = false;
                        lengthSlider.value = lengthSliderValue;
                        widthSlider.value = widthSliderValue;
                        heightSlider.value = heightSliderValue;
                        sliderValueChange = true;
                    }
                    else
                    {
                        sliderValueChange = false;
                        heightSlider.value = heightSliderValue;
                        sliderValueChange = true;
                    }
                }
                else
                {
                    // In per-axis mode only the z scale changes.
                    roomObject.transform.localScale = new Vector3(roomObject.transform.localScale.x, roomObject.transform.localScale.y, heightSlider.value * 10f / boxColiderSize.z);
                }
                DisplayDimension();

                if (objectProperties.autoFitWithWall)
                {
                    FindObjectOfType<CuttingMesh>().ResizeBrush(roomObject);
                    FindObjectOfType<ObjectsAutoFit>().FitToWall();
                    FindObjectOfType<CuttingMesh>().CutCube();
                }
            }
        }
    }
    /// <summary>
    /// Plus button for height. Its maximum is roomDim.z from SliderSetting.
    /// </summary>
    public void increaseHeight()
    {
        if (heightSlider.value < heightSlider.maxValue)
        {
            string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
            changeCount++;
            heightSlider.value += 0.01f;
        }
    }
    /// <summary>
    /// Minus button for height, stopping at the 0.02 minimum.
    /// </summary>
    public void decreaseHeight()
    {
        if (heightSlider.value > heightSlider.minValue)
        {
            string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectScaleChange", data);
            changeCount++;
            heightSlider.value -= 0.01f;
        }
    }
    /// <summary>
    /// Sets the rotation from the slider as a fixed -90 degree x turn with the slider angle on z,
    /// replacing whatever rotation the object had. The undo entry, pushed once per gesture like the
    /// resize methods, holds the name and the x, y and z Euler angles before the change.
    /// </summary>
    public void RotateObject()
    {
        if (roomObject != null)
        {
            if (sliderValueChange == true)
            {
                
                if (valueChange)
                {
                    string data = roomObject.name + "," + roomObject.transform.eulerAngles.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture);
                    FindObjectOfType<UndoActions>().SetUndoStack("ObjectRotationChange", data);
                    changeCount++;
                }
                valueChange = false;
                roomObject.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, rotateSlider.value));
                DisplayDimension();
            }
        }
    }
    /// <summary>
    /// Steps the rotation slider up one degree after pushing a rotation undo entry, and is skipped
    /// at 359. The minus button mirrors this at 0, so there is no wrap between 359 and 0.
    /// </summary>
    public void increaseAngle()
    {
        if (rotateSlider.value < rotateSlider.maxValue)
        {
            string data = roomObject.name + "," + roomObject.transform.eulerAngles.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectRotationChange", data);
            changeCount++;
            rotateSlider.value++;
        }
    }
    public void decreaseAngle()
    {
        if (rotateSlider.value > rotateSlider.minValue)
        {
            string data = roomObject.name + "," + roomObject.transform.eulerAngles.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectRotationChange", data);
            changeCount++;
            rotateSlider.value--;
        }
    }
    /// <summary>
    /// Restores the scale and rotation captured in GetDetails as a new undoable step and counts it
    /// in changeCount, so Cancel would remove it too. Wall-fitted objects look up their walls again
    /// and are refitted. The save flags return to their GetDetails values, since the object matches
    /// that state again.
    /// </summary>
    public void ResetObject()
    {
        FindObjectOfType<UserGuide>().CloseReset();
        // Record layout: name, autoFitWithWall, the x, y and z scale, then the x, y and z Euler
        // angles.
        string data = roomObject.name + "," + objectProperties.autoFitWithWall + "," + roomObject.transform.localScale.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.localScale.z.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.x.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture) + "," + roomObject.transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture);
        FindObjectOfType<UndoActions>().SetUndoStack("ObjectResetChange", data);
        changeCount++;
        roomObject.transform.localScale = initialScale;
        roomObject.transform.rotation = initialAngle;
        if (objectProperties.autoFitWithWall)
        {
            // After a reset, GetWalls and GetTragetWalls run before the same ResizeBrush,
            // FitToWall and CutCube sequence the resize methods use.
            FindObjectOfType<ObjectsAutoFit>().GetWalls(roomObject);
            FindObjectOfType<CuttingMesh>().ResizeBrush(roomObject);
            FindObjectOfType<CuttingMesh>().GetTragetWalls();
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }
        // Unity's Resources.UnloadUnusedAssets frees assets that nothing references; it runs
        // asynchronously and is not awaited here.
        Resources.UnloadUnusedAssets();
        DisplayDimension();
        // Sliders and ratios are reloaded from the restored transform. Reset stays disabled until
        // the next gesture ends.
        SetObjectSliderValues();
        resetButton.interactable = false;

        FindObjectOfType<SaveDesign>().isSaved = initialSaved;
        FindObjectOfType<SaveDesign>().isCapture = initialCapture;
    }
    /// <summary>
    /// Keeps the changes: clearing changeCount means this session's undo entries stay on the stack.
    /// The save flags are left as the gesture ends set them.
    /// </summary>
    public void Ok()
    {
        changeCount = 0;        
        FindObjectOfType<UserGuide>().ObjectTransformController(false);
        objectTransformPanel.SetActive(false);
        objectController.SetActive(true);
        FindObjectOfType<UserGuide>().ObjectController(true);
        resetButton.interactable = false;
    }
    /// <summary>
    /// Drops this session. UndoActions removes the changeCount entries pushed since GetDetails,
    /// then the captured scale, rotation and save flags are restored, wall objects are refitted,
    /// and the object controller is shown again.
    /// </summary>
    public void Cancel()
    {
        // changeCount must still hold the session's count here, before it is zeroed.
        FindObjectOfType<UndoActions>().RemoveTransformChanges(changeCount);
        FindObjectOfType<UserGuide>().ObjectTransformController(false);
        changeCount = 0;
        FindObjectOfType<SaveDesign>().isSaved = initialSaved;
        FindObjectOfType<SaveDesign>().isCapture = initialCapture;
        roomObject.transform.localScale = initialScale;
        roomObject.transform.rotation = initialAngle;
        if (objectProperties.autoFitWithWall)
        {
            FindObjectOfType<ObjectsAutoFit>().GetWalls(roomObject);
            FindObjectOfType<CuttingMesh>().ResizeBrush(roomObject);
            FindObjectOfType<CuttingMesh>().GetTragetWalls();
            FindObjectOfType<ObjectsAutoFit>().FitToWall();
            FindObjectOfType<CuttingMesh>().CutCube();
        }
        objectTransformPanel.SetActive(false);
        objectController.SetActive(true);
        FindObjectOfType<UserGuide>().ObjectController(true);
        SetObjectSliderValues();
        DisplayDimension();
        resetButton.interactable = false;
    }
    /// <summary>
    /// Enables or disables the plus and minus buttons from the slider positions. In proportional
    /// mode the three sizes move together: if any size slider is at its minimum, all three minus
    /// buttons are disabled, and likewise for the maximum and the plus buttons. Rotation buttons
    /// follow only the rotation slider. Each button is assigned only when its state changes.
    /// </summary>
    private void HideMinusPlusIcon()
    {
        if (aspectRatioChange == true)
        {
            if (lengthSlider.value <= lengthSlider.minValue || widthSlider.value <= widthSlider.minValue || heightSlider.value <= heightSlider.minValue)
            {
                if (lengthDecrease.interactable)
                {
                    lengthDecrease.interactable = false;
                }
                if (widthDecrease.interactable)
                {
                    widthDecrease.interactable = false;
                }
                if (heightDecrease.interactable)
                {
                    heightDecrease.interactable = false;
                }
            }
            else
            {
                if (!lengthDecrease.interactable)
                {
                    lengthDecrease.interactable = true;
                }
                if (!widthDecrease.interactable)
                {
                    widthDecrease.interactable = true;
                }
                if (!heightDecrease.interactable)
                {
                    heightDecrease.interactable = true;
                }
            }

            if (lengthSlider.value >= lengthSlider.maxValue || widthSlider.value >= widthSlider.maxValue || heightSlider.value >= heightSlider.maxValue)
            {
                if (lengthIncrease.interactable)
                {
                    lengthIncrease.interactable = false;
                }
                if (widthIncrease.interactable)
                {
                    widthIncrease.interactable = false;
                }
                if (heightIncrease.interactable)
                {
                    heightIncrease.interactable = false;
                }
            }
            else
            {
                if (!lengthIncrease.interactable)
                {
                    lengthIncrease.interactable = true;
                }
                if (!widthIncrease.interactable)
                {
                    widthIncrease.interactable = true;
                }
                if (!heightIncrease.interactable)
                {
                    heightIncrease.interactable = true;
                }
            }
        }
        else
        {
            // In per-axis mode each button depends only on its own slider.
            if (lengthSlider.value <= lengthSlider.minValue)
            {
                if (lengthDecrease.interactable)
                {
                    lengthDecrease.interactable = false;
                }
            }
            else
            {
                if (!lengthDecrease.interactable)
                {
                    lengthDecrease.interactable = true;
                }
            }
            if (widthSlider.value <= widthSlider.minValue)
            {
                if (widthDecrease.interactable)
                {
                    widthDecrease.interactable = false;
                }
            }
            else
            {
                if (!widthDecrease.interactable)
                {
                    widthDecrease.interactable = true;
                }
            }
            if (heightSlider.value <= heightSlider.minValue)
            {
                if (heightDecrease.interactable)
                {
                    heightDecrease.interactable = false;
                }
            }
            else
            {
                if (!heightDecrease.interactable)
                {
                    heightDecrease.interactable = true;
                }
            }

            if (lengthSlider.value >= lengthSlider.maxValue)
            {
                if (lengthIncrease.interactable)
                {
                    lengthIncrease.interactable = false;
                }
            }
            else
            {
                if (!lengthIncrease.interactable)
                {
                    lengthIncrease.interactable = true;
                }
            }
            if (widthSlider.value >= widthSlider.maxValue)
            {
                if (widthIncrease.interactable)
                {
                    widthIncrease.interactable = false;
                }
            }
            else
            {
                if (!widthIncrease.interactable)
                {
                    widthIncrease.interactable = true;
                }
            }
            if (heightSlider.value >= heightSlider.maxValue)
            {
                if (heightIncrease.interactable)
                {
                    heightIncrease.interactable = false;
                }
            }
            else
            {
                if (!heightIncrease.interactable)
                {
                    heightIncrease.interactable = true;
                }
            }
        }
        

        //rotation only
        if (rotateSlider.value <= rotateSlider.minValue)
        {
            if (rotateDecrease.interactable)
            {
                rotateDecrease.interactable = false;
            }
        }
        else
        {
            if (!rotateDecrease.interactable)
            {
                rotateDecrease.interactable = true;
            }
        }
        if (rotateSlider.value >= rotateSlider.maxValue)
        {
            if (rotateIncrease.interactable)
            {
                rotateIncrease.interactable = false;
            }
        }
        else
        {
            if (!rotateIncrease.interactable)
            {
                rotateIncrease.interactable = true;
            }
        }
    }
    /// <summary>
    /// Lowers changeCount by one when it is above zero and keeps Reset available. At zero it only
    /// disables Reset, since there is no counted change left.
    /// </summary>
    public void ReduceCountValue()
    {
        if(changeCount > 0)
        {
            changeCount--;
            resetButton.interactable = true;
        }
        else
        {
            resetButton.interactable = false;
        }
    }
}
