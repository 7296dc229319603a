using UnityEngine;



/// <summary>
/// Extension that allows one to screen placination 
/// ex. aligns top left of screen, bottom right, middle left, etc.
/// </summary>
public static class ScreenPlacementExtension{
    /// <summary>
    /// Releases Screen Placement to the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="position">Position.</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position){
        // Overloads without a camera use Camera.main. A camera tagged MainCamera must exist, or
        // the placement throws on a null camera.
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
    }

    /// <summary>
    /// Releases Screen Placement to the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="position">Position.</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera){
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
    }

    /// <summary>
    /// The target item's position is determined by the ScreenPosition
    /// </summary>
    /// <param name="target"> target  </param>
    /// <param name="position"> placement location </param>
    /// <param name="pixelsFromEdge">pixels from edge.</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge){
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    /// <summary>
    /// Releases Screen Placement to the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="position">Position.</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>
    /// Releases Screen Placement to the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="position">Position.</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position){
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
    }

    /// <summary>
    /// Releases Screen Placement to the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="position">Position.</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera){
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
    }
    
    /// <summary>
    /// The target item's position is determined by the ScreenPosition
    /// </summary>
    /// <param name="target"> target  </param>
    /// <param name="position"> placement location </param>
    /// <param name="pixelsFromEdge">pixels from edge.</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge){
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }
    
    /// <summary>
    /// Releases Screen Placement to the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="position">Position.</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>
    /// Base function for placing screen reference positions
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="position">Position.</param>
    /// <param name="pixelsFromEdge">Pixels from edge.</param>
    static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){
        // Starts at zero, so a ScreenPosition value not handled below moves the target to the
        // world origin.
        Vector3 pos = Vector3.zero;

        // ScreenToWorldPoint takes z as distance from the camera. This keeps the target's own
        // depth: camera at z -10 and target at z 0 give 10.
        float depthDistance = (-renderingCamera.transform.position.z + (target.position.z));

        // pixelsFromEdge always pushes inward. x moves right from the left edge and the middle,
        // and left from the right edge. y moves down from the top and the middle, and up from the
        // bottom.
        switch(position){
            case ScreenPosition.UpperLeft:
                pos = renderingCamera.ScreenToWorldPoint(new Vector3((0 + pixelsFromEdge.x), Screen.height - pixelsFromEdge.y, depthDistance));
                break;
            case ScreenPosition.UpperMiddle:
                // Screen.width / 2 is integer division, so an odd width of 1081 gives 540.
                pos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, depthDistance));
                break;
            case ScreenPosition.UpperRight:
                pos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width - pixelsFromEdge.x), Screen.height - pixelsFromEdge.y, depthDistance));
                break;
            case ScreenPosition.Left:
                // On the middle row y is subtracted, so a positive offset moves the target below
                // the vertical center.
                pos = renderingCamera.ScreenToWorldPoint(new Vector3((0 + pixelsFromEdge.x), (Screen.height / 2) - pixelsFromEdge.y, depthDistance));
                break;
            case ScreenPosition.Middle:
	            pos = renderingCamera.ScreenToWorldPoint(new Vector3( (Screen.width / 2) + pixelsFromEdge.x, ( Screen.height / 2 ) - pixelsFromEdge.y, depthDistance ));
	            break;
            case ScreenPosition.Right:
                pos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width - pixelsFromEdge.x), (Screen.height / 2) - pixelsFromEdge.y, depthDistance));
                break;
            case ScreenPosition.LowerLeft:
                // Lower positions add y, so the offset lifts the target off the bottom edge.
                pos = renderingCamera.ScreenToWorldPoint(new Vector3((0 + pixelsFromEdge.x), (0 + pixelsFromEdge.y), depthDistance));
                break;
            case ScreenPosition.LowerMiddle:
                pos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, (0 + pixelsFromEdge.y), depthDistance));
                break;
            case ScreenPosition.LowerRight:
                pos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width - pixelsFromEdge.x), (0 + pixelsFromEdge.y), depthDistance));
                break;
        }	
	
        // Only position changes. Rotation and scale are left as they are.
        target.transform.position = pos;
    }
}
