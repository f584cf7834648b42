using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Finds the content child closest to the scroll rect's position, marks it selected, and raises an
// event when that choice changes. Nothing happens until Setup has been called.
[RequireComponent(typeof(ScrollRect))]
[DisallowMultipleComponent]
#pragma warning disable 0618
public class SimpleScrollSnap : UIBehaviour, IDragHandler, IEndDragHandler
{
    //Variables
    public int iNearestItemIndex = -1;
    private int iLastNearestItemIndex = -1;
    public float closestItemDistance; // Saves the closest items distance
    private ScrollRect scrollRect;
    private RectTransform content;
    public RectTransform nearest = new RectTransform();
    public RectTransform selectedItem = new RectTransform();
    private float minDistenceSoFar = 999;
    private bool pointerDown;
    private bool isSetup;
    private int totalNumberofItems;
    private float distance;

    //Event raised when a new item is selected
    public delegate void OnScrollSnapItemSelected();
    public event OnScrollSnapItemSelected OnScrollSnapItemSelectedEvent;

    // START
    protected override void Start()
    {
        base.Start();
    }

    //SETUP SCROLL SNAP
    public void Setup(int selectItem)
    {
        //setup the scroll component
        scrollRect = GetComponent<ScrollRect>();
        content = scrollRect.content;
        // Both indices start equal, so Setup itself does not raise the selection event.
        iNearestItemIndex = selectItem;
        iLastNearestItemIndex = selectItem;
        totalNumberofItems = LayoutElementCount();

        SelectItem(selectItem);

        if (content && selectedItem)
        {
            //move it to that position, but dont snap it
            content.anchoredPosition = scrollRect.transform.InverseTransformPoint(content.position) - scrollRect.transform.InverseTransformPoint(selectedItem.position);
        }

        isSetup = true;
    }

    // UPDATE
    void Update()
    {
        //if the script isnt setup yet then get out of this update
        if (isSetup == false)
        {
            return;
        }
        // Selection tracking pauses while a purchase is in progress. IAPManager.instance must
        // exist once setup is done.
        if (IAPManager.instance.IsPurchaseInProgress())
            return;
        //set some temp variables
        distance = 0;
        // 999 is the starting "nothing found yet" distance in world units. An item farther away
        // than that is never picked.
        minDistenceSoFar = 999;

        //loop through all items in the scroll list
        for (int i = 0; i < content.transform.childCount; i++)
        {
            //if this item is a layout element
            if (content.transform.GetChild(i).GetComponent<RectTransform>() != null)
            {
                //get the distance to the center of the scroll rect for this item
                distance = Vector3.Distance(content.transform.GetChild(i).GetComponent<RectTransform>().position, scrollRect.transform.position);

                //if the distance found is smaller than the last then its the closest so far
                if (distance < minDistenceSoFar)
                {
                    //store the closest so far
                    iNearestItemIndex = i;
                    minDistenceSoFar = distance; //Set this item as nearest to the center so now this distance is the smallest so far
                    closestItemDistance = distance; //Saves the closest item distance in this variable
                    nearest = content.transform.GetChild(i).GetComponent<RectTransform>();
                }
            }
        }

        //if we found a new thing to snap to
        if (iNearestItemIndex != iLastNearestItemIndex)
        {
            iLastNearestItemIndex = iNearestItemIndex;

            SelectItem(iNearestItemIndex);

            if (OnScrollSnapItemSelectedEvent != null)
            {
                OnScrollSnapItemSelectedEvent();
            }
        }

        Limits();
    }


    //Limits the scrolling at the ends to reduce skipping
    private void Limits()
    {
        // Uses x only. If the scroll rect passes left of the first item or right of the last, the
        // content is reset so that end item sits at the centre.
        if (!content)
        {
            return;
        }

        if (!selectedItem)
        {
            return;
        }
        //if scroll content is overflown to the left
        if (scrollRect.transform.position.x < GetItemPosition(0).x)
        {
            //snap to the first one
            SelectItem(0);
            content.anchoredPosition = scrollRect.transform.InverseTransformPoint(content.position) - scrollRect.transform.InverseTransformPoint(selectedItem.position);
        }
        else
        {
            // totalNumberofItems is counted once in Setup, so items added later do not move this
            // bound. With 0 items the index is -1 and the compare is against Vector3.zero.
            if (scrollRect.transform.position.x > GetItemPosition(totalNumberofItems - 1).x)
            {
                SelectItem(totalNumberofItems - 1);
                content.anchoredPosition = scrollRect.transform.InverseTransformPoint(content.position) - scrollRect.transform.InverseTransformPoint(selectedItem.position);
            }
        }
    }
    //--------ONDRAG, ON END DRAG------
    //----Called when dragging and when dragging ends
    public void OnDrag(PointerEventData data)
    {
        scrollRect.inertia = true;
        pointerDown = true;
    }

    public void OnEndDrag(PointerEventData data)
    {
        pointerDown = false;
    }

    void SnapTo(RectTransform target)
    {
        //if the new target is the same then ignore it
        if (selectedItem == target)
        {
            return;
        }

        selectedItem = target;
    }

    //Get the currently selected Item from the scroll List
    public int GetSelectItemIndex()
    {
        return iNearestItemIndex;
    }

    /// <summary>
    /// An index out of range changes nothing. At most one child can match.
    /// </summary>
    public void SelectItem(int item)
    {
        for (int i = 0; i < content.transform.childCount; i++)
        {
            if (i == item)
            {
                iNearestItemIndex = i;
                SnapTo(content.transform.GetChild(i).GetComponent<RectTransform>());
            }
        }
    }

    //Gets the total item Number in the scroll view
    public int LayoutElementCount()
    {
        int total = 0;
        foreach (Transform child in content.transform)
        {
            if (child.GetComponent<RectTransform>() != null)
            {
                total++;
            }
        }
        return total;
    }

    //Gets the item position
    public Vector3 GetItemPosition(int item)
    {
        for (int i = 0; i < content.transform.childCount; i++)
        {
            if (i == item)
            {
                return content.transform.GetChild(i).GetComponent<RectTransform>().position;
            }
        }
        // Returned for an index out of range, so callers then compare against the world origin.
        return Vector3.zero;
    }

    private void OnDrawGizmos()
    {
    }
}
