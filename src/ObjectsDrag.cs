/*
 * Turns a long press on a list item into a scene drag. A single touch held still on this item for
 * over 0.1 s hands the item to DownloadAssetObject and locks the scroll list. Later moves are
 * forwarded as drags, and lifting or cancelling the touch ends the drag and restores the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ObjectsDrag : MonoBehaviour
{

	public GameObject roomObject;
	public GameObject scrollRect;
	private float beganTime;
	/// <summary>
	/// True while the list scrolls normally, false during a drag; it stops a second drag from
	/// starting and gates the Moved and Ended handling.
	/// </summary>
	public bool isScroll = true;
	
	private void Update()
	{
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			Vector2 pos = touch.position;
			
			PointerEventData ped = new PointerEventData(EventSystem.current);
			ped.position = new Vector2(pos.x, pos.y);
			
			List<RaycastResult> rrList = new List<RaycastResult>();
			EventSystem.current.RaycastAll(ped, rrList);
			
			if (rrList.Count > 0)
			{
                // Only the topmost UI hit counts; it must share roomObject's name, and
                // roomObject's first child must be inactive.
                if ( rrList[0].gameObject.name == roomObject.name && 
                    !roomObject.transform.GetChild(0).gameObject.activeSelf )
                {
    				if (touch.phase == TouchPhase.Began)
    				{
    					beganTime = Time.time;
                        FindObjectOfType<UserGuide>().CloseInsertObject();
    				}
    
    				if (touch.phase == TouchPhase.Stationary && Time.time - beganTime > 0.1f && isScroll )
    				{
    					roomObject.GetComponent<Image>().color = Color.gray;
    					FindObjectOfType<DownloadAssetObject>().DisableDragScript(roomObject.name);
    					StartCoroutine(FindObjectOfType<DownloadAssetObject>().BeginDrag(roomObject));
    
    					scrollRect.GetComponent<ScrollRect>().enabled = false;
    					isScroll = false;
    
    				}
                }
			}

            // Checked outside the hit test, so the drag continues after the finger leaves the
            // item.
            if( touch.phase == TouchPhase.Moved && !isScroll )
            {
                FindObjectOfType<DownloadAssetObject>().Drag();
            }
				
			if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && !isScroll )
			{	
				roomObject.GetComponent<Image>().color = Color.white;
				FindObjectOfType<DownloadAssetObject>().EndDrag();

				scrollRect.GetComponent<ScrollRect>().enabled = true;

                FindObjectOfType<DownloadAssetObject>().EnableDragScript();
				isScroll = true;
			}
		}
	}

    public void OpenDownloadPopup()
    {
        FindObjectOfType<UserGuide>().CloseUnlockObject();
        FindObjectOfType<DownloadAssetObject>().EnableConformMessage( roomObject );
    }
	
}
