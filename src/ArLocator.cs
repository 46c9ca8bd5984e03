/*
 * Places a floor marker on detected AR planes, toggles AR occlusion, and updates UI objects that
 * it finds by name. While blockLocator is false, Update raycasts from a fixed screen point each
 * frame. On a hit it moves and shows floorLocator at the hit pose; otherwise it hides the marker
 * and shows the not-found indicator. switchLocator changes blockLocator, and switchOcclusion flips
 * the occlusion manager and recolors its button.
 */
using UnityEngine;
using UnityEngine.XR.ARFoundation;

public class ArLocator : MonoBehaviour
{
    public GameObject floorLocator;
    private Pose PlacementPose;
    private bool placementPoseIsValid = false;
    private ARRaycastManager aRRaycastManager;
    public AROcclusionManager occlusion;
    public bool blockLocator = true;
    public bool arMode;
    /// <summary>
    /// Counts switchLocator presses and is reset to 0 each time the lock state switches in AR mode.
    /// </summary>
    public int blocklocator_selected;



    void Start()
    {
        aRRaycastManager = FindObjectOfType<ARRaycastManager>();


    }

    void Update()
    {
        if (!blockLocator)
        {
            UpdatePlacementPose();
            UpdatePlacementIndicator();

        }


    }
    public void switchOcclusion()
    {
        GameObject occlusionButton = GameObject.Find("occlusion_btn");
        // Going from enabled to disabled shows a white button with gray text; the reverse shows
        // red with white text.
        if (occlusion.enabled)
        {
            occlusion.enabled = false;
            {
                occlusionButton.GetComponent<UnityEngine.UI.Image>().color =
                    Color.white;
                occlusionButton.GetComponentInChildren<UnityEngine.UI.Text>().color =
                    Color.gray;
            }
        }
        else
        {
            occlusion.enabled = true;
            {
                occlusionButton.GetComponent<UnityEngine.UI.Image>().color =
                    Color.red;
                occlusionButton.GetComponentInChildren<UnityEngine.UI.Text>().color =
                    Color.white;
            }
        }
    }

    public void switchLocator()
    {

        blocklocator_selected += 1;
        Debug.Log("block:" + blocklocator_selected);
        // The lock changes only in AR mode while the "Quad" object has zero x scale; otherwise the
        // locator is forced locked with its indicator hidden.
        if (arMode && GameObject.Find("Quad").transform.localScale.x == 0)
        {
            // Unlocking needs two presses, but locking takes one. For example, when locked with
            // the counter at 0, the presses give 1 (no change) and then 2 (unlock).
            if (blocklocator_selected == 2 || !blockLocator)
            {

                blocklocator_selected = 0;
                if (blockLocator)
                {

                    GameObject.Find("lock_indicator").transform.localScale = Vector3.zero;
                    blockLocator = false;
                }
                else
                {
                    blockLocator = true;
                    GameObject.Find("lock_indicator").transform.localScale = Vector3.one;
                    GameObject.Find("arfloor_notfound").transform.localScale = Vector3.zero;
                }
            }
        }
        else
        {
            blockLocator = true;
            GameObject.Find("lock_indicator").transform.localScale = Vector3.zero;
        }

    }

    private void UpdatePlacementPose()
    {
        // The screen point is at half the width and 20% of the height from the bottom of the view.
        var center = Camera.current.ViewportToScreenPoint(new Vector3(0.5f, 0.2f));
        var hits = new System.Collections.Generic.List<ARRaycastHit>();
        aRRaycastManager.Raycast(center, hits, UnityEngine.XR.ARSubsystems.TrackableType.Planes);
        placementPoseIsValid = (hits.Count > 0) ? true : false;
        Debug.Log("PoseValid" + placementPoseIsValid);
        // Only the first hit is used; when there are none, PlacementPose keeps its previous value.
        if (placementPoseIsValid)
            PlacementPose = hits[0].pose;


    }

    private void UpdatePlacementIndicator()
    {

        if (placementPoseIsValid)
        {
            GameObject.Find("arfloor_notfound").transform.localScale = Vector3.zero;
            floorLocator.transform.localScale = Vector3.one;

            floorLocator.transform.SetPositionAndRotation(PlacementPose.position, PlacementPose.rotation);
        }
        else
        {
            floorLocator.transform.localScale = Vector3.zero;
            GameObject.Find("arfloor_notfound").transform.localScale = Vector3.one;
        }



    }


}
