using UnityEngine;


namespace ContactZoo.Cameras
{
    /// <summary>
    /// The camera controller singleton.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class CameraController : Singleton<CameraController>
    {

    }
}
