using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Recorder.Input;

namespace UnityEngine.Recorder
{
    /// <summary>
    /// Image output format.
    /// </summary>
    public enum PNGRecordeOutputFormat { PNG, JPEG, EXR };
}
