using UnityEngine;
using UnityEngine.Recorder;
using UnityEngine.Recorder.Input;


namespace UnityEngine.Recorder
{
    /// <summary>
    /// Defined frame rates.
    /// </summary>
    [System.Flags()]
    public enum EFrameRate
    {
        /// <summary>Custom framerate value, can be any positive floating point value.</summary>
        FR_CUSTOM = 1 << 0,
        /// <summary>23 FPS</summary>
        FR_23 = 1 << 2,
        /// <summary>24 FPS</summary>
        FR_24 = 1 << 3,
        /// <summary>25 FPS</summary>
        FR_25 = 1 << 4,
        /// <summary>29.97 FPS</summary>
        FR_29 = 1 << 5,
        /// <summary>30 FPS</summary>
        FR_30 = 1 << 6,
        /// <summary>50 FPS</summary>
        FR_50 = 1 << 7,
        /// <summary>59.94 FPS</summary>
        FR_59 = 1 << 8,
        /// <summary>60 FPS</summary>
        FR_60 = 1 << 9
    }
}
