using UnityEngine;
using UnityEngine.Recorder;
using UnityEngine.Recorder.Input;


namespace UnityEngine.Recorder
{
    /// <summary>
    /// Specifies what image to record
    /// </summary>
    [System.Flags()]
    public enum EImageSource
    {
        /// <summary>Record all active cameras</summary>
        ActiveCameras = 1 << 0,
        /// <summary>Record the scene view (editor only)</summary>
        SceneView = 1 << 1,
        /// <summary>Record the current main camera (Camera.main)</summary>
        MainCamera = 1 << 2,
        /// <summary>Record the camera with the specified tag</summary>
        TaggedCamera = 1 << 3,
        /// <summary>Record the specified render texture</summary>
        RenderTexture = 1 << 4
    }
}
