using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Recorder;
using UnityEngine.Recorder.Input;


namespace UnityEngine.Recorder
{
    /// <summary>
    /// List of image aspect ratio
    /// </summary>
    public enum EImageAspect
    {
        /// <summary>16:9 aspect ratio</summary>
        x16_9,
        /// <summary>16:10 aspect ratio</summary>
        x16_10,
        /// <summary>19:10 aspect ratio</summary>
        x19_10,
        /// <summary>5:4 aspect ratio</summary>
        x5_4,
        /// <summary>4:3 aspect ratio</summary>
        x4_3
    }
}
